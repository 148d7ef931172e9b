/*
 * Deserializes a flat list of order records into a ZAM document and copies it into a mobile order.
 * The header fields come from the ZAM header, and each ZAM item becomes one mobile item, added in
 * the order the items are enumerated. The order date DATA_ZAM fills the header's modification and
 * issue dates and every item's modification date. Every item also repeats the header's order
 * number.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FileStruct;
using System.Collections.Generic;


namespace JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FieldMappers
{
    /// <summary>
    /// Converts an incoming order file into the mobile order type using fixed values for the
    /// warehouse id, the deletion flag and the document id.
    /// </summary>
    public class OrderMapperMobile : IOrderMapperMobile
    {
        #region IOrderMapper Members



        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {
            // Header and items are read only through the returned document, so a null Header
            // throws at the first field read below.
            ZAM input = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);

            ZamowienieTypeMobile orderTypeMobile = new ZamowienieTypeMobile();

            orderTypeMobile.NaglowekMobile.WarId = 1;
            orderTypeMobile.NaglowekMobile.DateMod = input.Header.DATA_ZAM;
            orderTypeMobile.NaglowekMobile.DelInd = 0;
            orderTypeMobile.NaglowekMobile.DocumentId = "112233";
            orderTypeMobile.NaglowekMobile.Number = input.Header.NR_ZAM;
            orderTypeMobile.NaglowekMobile.IssueDate = input.Header.DATA_ZAM;
            // Both totals stay zero, because item quantities are not priced or summed here.
            orderTypeMobile.NaglowekMobile.WorthNet = 0;
            orderTypeMobile.NaglowekMobile.WorthGross = 0;
            orderTypeMobile.NaglowekMobile.Remarks = input.Header.UWAGI;
            orderTypeMobile.NaglowekMobile.UserId = input.Header.ID_PRAC;
            // ID_KLT must be numeric, otherwise long.Parse throws and no mobile order is produced.
            orderTypeMobile.NaglowekMobile.CustomerId = long.Parse(input.Header.ID_KLT);


            // With no items the loop does not run, and the order is returned with only its header
            // set.
            foreach (ZAM_POZ item in input.Items)
            {
                PozycjaTypeMobile pozycjaTypeMobile = new PozycjaTypeMobile();

                pozycjaTypeMobile.WarId = 1;
                pozycjaTypeMobile.DateMod = input.Header.DATA_ZAM;
                pozycjaTypeMobile.DelInd = 0;
                pozycjaTypeMobile.DocumentId = "112233";
                pozycjaTypeMobile.Number = input.Header.NR_ZAM;
                pozycjaTypeMobile.ProductUniqueId = item.ID_ASO;
                // The position number is copied from NR_POZ rather than taken from the loop, so
                // gaps or repeats in the file carry over.
                pozycjaTypeMobile.Ordinal = item.NR_POZ;
                pozycjaTypeMobile.Quantity = item.ILOSC;
                pozycjaTypeMobile.UnitId = item.ID_JED;

                orderTypeMobile.PozycjeMobile.Add(pozycjaTypeMobile);
            }

            return orderTypeMobile;
        }



        #endregion
    }
}
