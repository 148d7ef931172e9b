/*
 * Turns one incoming order into the mobile order type. The same deserializer builds a ZAM
 * document, whose header and items are copied into ZamowienieTypeMobile together with fixed values
 * for WarId, DelInd and DocumentId. Totals are not computed from the items.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class OrderMapperMobile : IOrderMapperMobile
    {
        /// <summary>
        /// Method used to map ERP fields to JALLELIX structure.
        /// </summary>
        /// <param name="orderDataMobile">Data of the order to convert</param>
        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {

            var zam = JALLELIX.Common.Serialization.JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);
            var zamowieniaTempMobile = new ZamowienieTypeMobile();

            // WarId 1, DelInd 0 and DocumentId "112233" are the same for every order, and each
            // item repeats them.
            zamowieniaTempMobile.NaglowekMobile.WarId           = 1;
            // The order date fills both DateMod and IssueDate.
            zamowieniaTempMobile.NaglowekMobile.DateMod         = zam.Header.DATA_ZAM;
            zamowieniaTempMobile.NaglowekMobile.DelInd          = 0;
            zamowieniaTempMobile.NaglowekMobile.DocumentId      = "112233";
            zamowieniaTempMobile.NaglowekMobile.Number          = zam.Header.NR_ZAM;
            zamowieniaTempMobile.NaglowekMobile.IssueDate       = zam.Header.DATA_ZAM;
            // Net and gross worth are always 0M, whatever the items hold.
            zamowieniaTempMobile.NaglowekMobile.WorthNet        = 0M;
            zamowieniaTempMobile.NaglowekMobile.WorthGross      = 0M;
            zamowieniaTempMobile.NaglowekMobile.Remarks         = zam.Header.UWAGI;
            // ID_PRAC is copied as text with no default, so a null stays null here.
            zamowieniaTempMobile.NaglowekMobile.UserId          = zam.Header.ID_PRAC; 
            // long.Parse throws on a null or non-numeric ID_KLT, which ends the mapping.
            zamowieniaTempMobile.NaglowekMobile.CustomerId      = long.Parse(zam.Header.ID_KLT);

            // Each item carries the header's date and number alongside its own product id,
            // position number, quantity and unit; ID_ASO stays text.
            foreach (var item in zam.Items)
            {
                var pozycje                         = new PozycjaTypeMobile();
                pozycje.WarId                       = 1;
                pozycje.DateMod                     = zam.Header.DATA_ZAM;
                pozycje.DelInd                      = 0;
                pozycje.DocumentId                  = "112233";
                pozycje.Number                      = zam.Header.NR_ZAM;
                pozycje.ProductUniqueId             = item.ID_ASO;    
                pozycje.Ordinal                     = item.NR_POZ;
                pozycje.Quantity                    = item.ILOSC;
                pozycje.UnitId                      = item.ID_JED;
                zamowieniaTempMobile.PozycjeMobile.Add(pozycje);
            }
            return zamowieniaTempMobile;
        }
    }
}
