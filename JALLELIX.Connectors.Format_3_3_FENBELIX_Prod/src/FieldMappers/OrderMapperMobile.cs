/*
 * Copies a deserialized ZAM order into a ZamowienieTypeMobile header and one PozycjaTypeMobile per
 * ZAM_POZ line, repeating the order number and date on every line.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Maps a deserialized ZAM order into the mobile order type; the header and every line share
    /// the same fixed WarId and DocumentId values.
    /// </summary>
    public class OrderMapperMobile : IOrderMapperMobile
    {


        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {
            var subiekt = JallelixDeserializer<FileStruct.ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderDataMobile);

            ZamowienieTypeMobile jallelix = new ZamowienieTypeMobile();

            jallelix.NaglowekMobile.WarId = 1;
            // The order date serves as both modification and issue date in the header, and as the
            // modification date of each line.
            jallelix.NaglowekMobile.DateMod = subiekt.Header.DATA_ZAM;
            jallelix.NaglowekMobile.DelInd = 0;
            jallelix.NaglowekMobile.DocumentId = "112233";
            jallelix.NaglowekMobile.Number = subiekt.Header.NR_ZAM;
            jallelix.NaglowekMobile.IssueDate = subiekt.Header.DATA_ZAM;
            // Header net and gross worth stay at zero and are not summed from the lines.
            jallelix.NaglowekMobile.WorthNet = 0.00m;
            jallelix.NaglowekMobile.WorthGross = 0.00m;
            jallelix.NaglowekMobile.Remarks = subiekt.Header.UWAGI;
            // UserId takes ID_PRAC as text with no numeric check. CustomerId uses long.Parse,
            // which throws on a null or non-numeric ID_KLT.
            jallelix.NaglowekMobile.UserId = subiekt.Header.ID_PRAC;
            jallelix.NaglowekMobile.CustomerId = long.Parse(subiekt.Header.ID_KLT);

            foreach (var item in subiekt.Items)
            {
                PozycjaTypeMobile poz = new PozycjaTypeMobile();
                poz.WarId = 1;
                poz.DateMod = subiekt.Header.DATA_ZAM;
                poz.DelInd = 0;
                poz.DocumentId = "112233";
                poz.Number = subiekt.Header.NR_ZAM;
                poz.ProductUniqueId = item.ID_ASO;
                // Ordinal keeps the order's own line number NR_POZ, and the article id is passed
                // on as text.
                poz.Ordinal = item.NR_POZ;
                poz.Quantity = item.ILOSC;
                poz.UnitId = item.ID_JED;
                jallelix.PozycjeMobile.Add(poz);
            }

            return jallelix;
        }


    }
}
