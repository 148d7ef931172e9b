/*
 * Converts the same ZAM order data into a ZamowienieTypeMobile. The header gets the order number,
 * remarks and customer, along with fixed values for WarId, DelInd, DocumentId and zero net and
 * gross worth. The order date serves as both modification and issue date. Each position repeats
 * the header's fixed values, date and number, and adds its own product, ordinal, quantity and
 * unit.
 */
using System.Collections.Generic;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Connectors.Format_3_3_KP.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_KP.FieldMappers
{
    public class OrderMapperMobile : IOrderMapperMobile
    {
        /// <summary>
        /// Mapper dla zamówienia dla JALLELIX Mobile
        /// </summary>
        /// <returns>Lista obiektów ZamowienieTypeMobile</returns>
        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {
            var zam = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);
            ZamowienieTypeMobile orderMobile = new ZamowienieTypeMobile();

            // The fixed WarId, DelInd, DocumentId and zero worth are set here, regardless of the
            // incoming data.
            orderMobile.NaglowekMobile.WarId = 1;
            orderMobile.NaglowekMobile.DateMod = zam.Header.DATA_ZAM;
            orderMobile.NaglowekMobile.DelInd = 0;
            orderMobile.NaglowekMobile.DocumentId = "112233";
            orderMobile.NaglowekMobile.Number = zam.Header.NR_ZAM;
            orderMobile.NaglowekMobile.IssueDate = zam.Header.DATA_ZAM;
            orderMobile.NaglowekMobile.WorthNet = 0;
            orderMobile.NaglowekMobile.WorthGross = 0;
            orderMobile.NaglowekMobile.Remarks = zam.Header.UWAGI;
            // ID_PRAC is passed through as text, unlike the desktop mapper, which parses it and
            // defaults null to "0".
            orderMobile.NaglowekMobile.UserId = zam.Header.ID_PRAC;
            // A non-numeric customer id makes long.Parse throw.
            orderMobile.NaglowekMobile.CustomerId = long.Parse(zam.Header.ID_KLT);

            foreach (var item in zam.Items)
            {
                PozycjaTypeMobile pozycja = new PozycjaTypeMobile();
                pozycja.WarId = 1;
                // Each position repeats the header's date, number and fixed DocumentId.
                pozycja.DateMod = zam.Header.DATA_ZAM;
                pozycja.DelInd = 0;
                pozycja.DocumentId = "112233";
                pozycja.Number = zam.Header.NR_ZAM;
                pozycja.ProductUniqueId = item.ID_ASO;
                // NR_POZ is taken from the incoming data as is.
                pozycja.Ordinal = item.NR_POZ;
                pozycja.Quantity = item.ILOSC;
                pozycja.UnitId = item.ID_JED;
                
                orderMobile.PozycjeMobile.Add(pozycja);
            }

            return orderMobile;
        }

    }
}
