using System.Collections.Generic;
using System.Globalization;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    /// <summary>
    /// Converts an incoming order into the mobile order structure, with fixed values for warehouse,
    /// delete flag and document id.
    /// </summary>
    public class OrderMapperMobile : IOrderMapperMobile
    {
        #region IOrderMapperMobile Members

        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {

            // conversion from data list to document structure
            FileStruct.ZAM order_original = JallelixDeserializer<FileStruct.ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);
            ZamowienieTypeMobile orderJObject = new ZamowienieTypeMobile();
            orderJObject.NaglowekMobile.WarId = 1;
            orderJObject.NaglowekMobile.DateMod = order_original.Header.DATA_ZAM;
            orderJObject.NaglowekMobile.DelInd = 0;
            // Header and every item share the same constant document id and the order's number.
            orderJObject.NaglowekMobile.DocumentId = "112233";
            orderJObject.NaglowekMobile.Number = order_original.Header.NR_ZAM;
            orderJObject.NaglowekMobile.IssueDate = order_original.Header.DATA_ZAM;
            orderJObject.NaglowekMobile.WorthNet = 0;
            orderJObject.NaglowekMobile.WorthGross = 0;
            orderJObject.NaglowekMobile.Remarks = order_original.Header.UWAGI;
            long idPracownika = EmployeeIdHelper.ParseEmployeeId(order_original.Header.ID_PRAC);
            orderJObject.NaglowekMobile.UserId = idPracownika.ToString(CultureInfo.InvariantCulture);
            orderJObject.NaglowekMobile.CustomerId = long.Parse(order_original.Header.ID_KLT, CultureInfo.InvariantCulture);
            foreach (var item in order_original.Items)
            {
                PozycjaTypeMobile poz = new PozycjaTypeMobile
                {
                    WarId = 1,
                    DateMod = order_original.Header.DATA_ZAM,
                    DelInd = 0,
                    DocumentId = "112233",
                    Number = order_original.Header.NR_ZAM,
                    ProductUniqueId = item.ID_ASO,
                    Ordinal = item.NR_POZ,
                    Quantity = item.ILOSC,
                    UnitId = item.ID_JED
                };

                orderJObject.PozycjeMobile.Add(poz);
            }
            return orderJObject;
        }
        #endregion
    }
}
