/*
 * Deserializes a flat list of order records into a ZAM document and copies it into a mobile order.
 * Header fields come from the ZAM header, and each ZAM item becomes one mobile item, added in
 * enumeration order. The warehouse id is 1 and the deletion indicator is 0 on the header and on
 * every item. DATA_ZAM serves as both the modification date and the issue date.
 */
using System.Collections.Generic;
using JALLELIX.Common.Xml;
using JALLELIX.Common.Types;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Connectors.Format_3_1_1_MM.FileStruct;

namespace JALLELIX.Connectors.Format_3_1_1_MM.FieldMappers
{
    public class OrderMapperMobile : IOrderMapperMobile
    {
        #region IOrderMapperMobile Members

        /// <summary>
        /// Turns a ZAM file into a mobile order. The document id and the totals are fixed values,
        /// not computed from the file. ID_KLT must be numeric.
        /// </summary>
        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {
            // Every value below is read from this document, so a null Header throws at the first
            // header field.
            ZAM zam = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);
            ZamowienieTypeMobile zamowienieMobile = new ZamowienieTypeMobile();

           
            // nagłówek

            zamowienieMobile.NaglowekMobile.WarId = 1;
            zamowienieMobile.NaglowekMobile.DateMod = zam.Header.DATA_ZAM;
            zamowienieMobile.NaglowekMobile.DelInd = 0;
            zamowienieMobile.NaglowekMobile.DocumentId = "112233";
            zamowienieMobile.NaglowekMobile.Number = zam.Header.NR_ZAM;
            zamowienieMobile.NaglowekMobile.IssueDate = zam.Header.DATA_ZAM;
            zamowienieMobile.NaglowekMobile.WorthNet = 0;
            zamowienieMobile.NaglowekMobile.WorthGross = 0;
            zamowienieMobile.NaglowekMobile.Remarks = zam.Header.UWAGI;
         

            zamowienieMobile.NaglowekMobile.UserId = zam.Header.ID_PRAC;
            // long.Parse also throws on an empty value or one past the long range; for example,
            // "0042" parses to 42.
            zamowienieMobile.NaglowekMobile.CustomerId = long.Parse(zam.Header.ID_KLT);
          
            //pozycje

            foreach (ZAM_POZ item in zam.Items)
            {

                // A new object is made for each item, so list entries share no state.
                PozycjaTypeMobile pozycjaMobile = new PozycjaTypeMobile();

                pozycjaMobile.WarId = 1;
                // Item rows repeat the header's date, document id and number.
                pozycjaMobile.DateMod = zam.Header.DATA_ZAM;
                pozycjaMobile.DelInd = 0;
                pozycjaMobile.DocumentId = "112233";
                pozycjaMobile.Number = zam.Header.NR_ZAM;

                pozycjaMobile.ProductUniqueId = item.ID_ASO;
                // NR_POZ is copied as is and is not renumbered from the loop.
                pozycjaMobile.Ordinal = item.NR_POZ;
                pozycjaMobile.Quantity = item.ILOSC;

                pozycjaMobile.UnitId = item.ID_JED;
                
                zamowienieMobile.PozycjeMobile.Add(pozycjaMobile);
            }
      
            // With an empty Items list nothing is added, and the order returns with only its
            // header filled.
            return zamowienieMobile;
        }

        #endregion
    }
}
