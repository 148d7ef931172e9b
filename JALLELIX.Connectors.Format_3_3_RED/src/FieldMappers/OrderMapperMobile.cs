/*
 * Turns an incoming order's data list into the mobile order form. The list is first deserialized
 * into a ZAM header and items; header fields are then copied to the mobile header, and each item
 * becomes one mobile position. Warehouse, delete flag and worth values are fixed rather than read
 * from the order, and the order date fills both the modification and issue dates.
 */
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
            FileStruct.ZAM zam = JallelixDeserializer<FileStruct.ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);
            ZamowienieTypeMobile zamowienieMobile = new ZamowienieTypeMobile();
            zamowienieMobile.NaglowekMobile.WarId = 1;
            zamowienieMobile.NaglowekMobile.DateMod = zam.Header.DATA_ZAM;
            zamowienieMobile.NaglowekMobile.DelInd = 0;
            // Header and every item share the same constant document id and the order's number.
            zamowienieMobile.NaglowekMobile.DocumentId = "112233";
            zamowienieMobile.NaglowekMobile.Number = zam.Header.NR_ZAM;
            zamowienieMobile.NaglowekMobile.IssueDate = zam.Header.DATA_ZAM;
            // Net and gross worth stay 0; no item value is summed here.
            zamowienieMobile.NaglowekMobile.WorthNet = 0;
            zamowienieMobile.NaglowekMobile.WorthGross = 0;
            zamowienieMobile.NaglowekMobile.Remarks = zam.Header.UWAGI;
            // The helper's numeric result is stored as invariant-culture text, for example 7
            // becomes "7".
            long idPracownika = EmployeeIdHelper.ParseEmployeeId(zam.Header.ID_PRAC);
            zamowienieMobile.NaglowekMobile.UserId = idPracownika.ToString(CultureInfo.InvariantCulture);
            // An empty or non-numeric ID_KLT makes long.Parse throw, so the whole order fails.
            zamowienieMobile.NaglowekMobile.CustomerId = long.Parse(zam.Header.ID_KLT, CultureInfo.InvariantCulture);
            foreach (var item in zam.Items)
            {
                // ProductUniqueId keeps ID_ASO as given, without parsing, so a non-numeric article
                // id does not fail here.
                PozycjaTypeMobile poz = new PozycjaTypeMobile
                {
                    WarId = 1,
                    DateMod = zam.Header.DATA_ZAM,
                    DelInd = 0,
                    DocumentId = "112233",
                    Number = zam.Header.NR_ZAM,
                    ProductUniqueId = item.ID_ASO,
                    Ordinal = item.NR_POZ,
                    Quantity = item.ILOSC,
                    UnitId = item.ID_JED
                };

                zamowienieMobile.PozycjeMobile.Add(poz);
            }
            return zamowienieMobile;
        }
        #endregion
    }
}
