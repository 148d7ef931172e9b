/*
 * Deserializes ZAM file data into a header and lines and fills a ZamowienieTypeMobile from it. The
 * order number and the order date are copied to the header and to every line, the date serving as
 * the modification date everywhere and as the issue date in the header. The employee id is parsed
 * by EmployeeIdHelper and written back as invariant text, while the customer id must parse as an
 * invariant long or the call throws.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using System.Collections.Generic;
using System.Globalization;

namespace JALLELIX.Connectors.Format_3_4_VELVENIX.FieldMappers
{
    /// <summary>
    /// Converts an incoming ZAM file into a mobile order; totals are zero and every line gets the
    /// same fixed ids; each line keeps its NR_POZ as ordinal.
    /// </summary>
    public class OrderMapperMobile:IOrderMapperMobile
    {
        public ZamowienieTypeMobile MapOrderFieldsMobile(List<object> orderDataMobile)
        {
            FileStruct.ZAM zamItem = JallelixDeserializer<FileStruct.ZAM>.ConvertDataToDocument<FileStruct.ZAM_NAG, FileStruct.ZAM_POZ>(orderDataMobile);

            ZamowienieTypeMobile zamowienieMobile = new ZamowienieTypeMobile();

            // These fixed header values are repeated on every line below.
            zamowienieMobile.NaglowekMobile.WarId = 1;
            zamowienieMobile.NaglowekMobile.DateMod = zamItem.Header.DATA_ZAM;
            zamowienieMobile.NaglowekMobile.DelInd = 0;
            zamowienieMobile.NaglowekMobile.DocumentId = "112233";
            zamowienieMobile.NaglowekMobile.Number = zamItem.Header.NR_ZAM;
            zamowienieMobile.NaglowekMobile.IssueDate = zamItem.Header.DATA_ZAM;
            zamowienieMobile.NaglowekMobile.WorthNet = decimal.Zero;
            zamowienieMobile.NaglowekMobile.WorthGross = decimal.Zero;
            zamowienieMobile.NaglowekMobile.Remarks = zamItem.Header.UWAGI;
            // Invariant culture keeps the user id text independent of the machine's regional
            // settings.
            zamowienieMobile.NaglowekMobile.UserId = EmployeeIdHelper.ParseEmployeeId(zamItem.Header.ID_PRAC).ToString(CultureInfo.InvariantCulture);
            zamowienieMobile.NaglowekMobile.CustomerId = long.Parse(zamItem.Header.ID_KLT, CultureInfo.InvariantCulture);

            foreach (var zamItemPoz in zamItem.Items)
            {
                var pozycja = new PozycjaTypeMobile();

                pozycja.WarId = 1;
                pozycja.DateMod = zamItem.Header.DATA_ZAM;
                pozycja.DelInd = 0;
                pozycja.DocumentId = "112233";
                pozycja.Number = zamItem.Header.NR_ZAM;
                // The article id stays text here, so a non-numeric ID_ASO passes, unlike in
                // OrderMapper, which parses it as a long.
                pozycja.ProductUniqueId = zamItemPoz.ID_ASO;
                pozycja.Ordinal = zamItemPoz.NR_POZ;
                pozycja.Quantity = zamItemPoz.ILOSC;
                pozycja.UnitId = zamItemPoz.ID_JED;
                zamowienieMobile.PozycjeMobile.Add(pozycja);
            }
            return zamowienieMobile;
        }
    }
}
