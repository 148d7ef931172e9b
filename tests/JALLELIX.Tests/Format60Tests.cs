/*
 * Runs the Format_6_0 plug-in through ServiceCycle and checks its export files, order import,
 * inquiry import and several export options. Cykl fixes the store symbol and makes the report
 * range run from a given day to today, so the expected sales stay inside the range on whatever day
 * the tests run. The other tests use a cycle with default settings. Exports are read from
 * ExportFile as line arrays with the header at index 0. Imports are checked by the file's move
 * into Recv or Import and by StandIn.Read queries.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The Format_6_0 plug-in's jobs, run by the service start on the stand-in; its sales are the
    /// shared documents of store MAG (March and April 2025) and MAG2 (June 2025).
    /// </summary>
    public class Format60Tests
    {
        private const string Wersja = "Format_6_0";
        /// <summary>
        /// The order header here uses English field names, and Zamowienie's values follow this
        /// order.
        /// </summary>
        private const string NaglowekOrd = "SOURCE|BRANCH_ID|PURCHASE_ORDER|EMPLOYEE_ID|LAST_NAME_EMP|FIRST_NAME_EMP|CUSTOMER_ID|CUSTOMER_NAME|CITY|STREET|APT_NUMBER|TIN|ORDER_DISCOUNT|COMMENTS|ORDER_DATE|DELIVERY_DATE";
        /// <summary>
        /// Each item gives both UNIT_QUANTITY and QUANTITY, and names its unit by short name rather
        /// than by id.
        /// </summary>
        private const string PozycjeOrd = "ITEM|PRODUCT_ID|EAN|PRODUCT_NAME|UNIT_QUANTITY|QUANTITY|MEASURE_UNIT_ID|DISCOUNT|IS_PROMOTION|PROMOTION_ID|PROMOTION_NAME";

        /// <summary>
        /// The export range from the given day to today, with the sum line of SAL.
        /// </summary>
        private static ServiceCycle Cykl(string magazyn, DateTime od)
        {
            // ReportExportNumDays is the day count from od to today; for example, 2025-03-01 to
            // 2025-03-11 gives 10. Last-month export is turned off and the x-previous-days range
            // is chosen. DocumentRPSSumLine adds the closing period lines to SAL.
            return new ServiceCycle(Wersja).Set("StoreSymbol", magazyn).Set("IsAutomatReportsExportLastMonth", "false")
                .Set("AutomatExportRange", "x poprzednich dni").Set("ReportExportNumDays", (DateTime.Today - od).Days.ToString())
                .Set("DocumentRPSSumLine", "true");
        }

        private static string Zamowienie(string numer)
        {
            return "PH|MAG|" + numer + "|7|Nowak|Anna|2|Dom i Ogród Nowak|Tarnów|Krakowska 12|3|9490002222|0|Dostawa rano|2025-03-05|2025-03-07";
        }

        [Fact]
        public void ExportWritesProductsStockSalesAndTheirCustomers()
        {
            using (var cycle = Cykl("MAG", new DateTime(2025, 3, 1)))
            {
                // The client range is limited to clients that appear in the report.
                cycle.Set("ClientExportRangeType", "OnlyInReport");
                Assert.Equal(0, cycle.Run());

                // Stock lines carry the run date, so the expected text is built at run time.
                string dzis = DateTime.Now.ToString("yyyy-MM-dd");
                Assert.Equal(new[] { "MAG|1|A-100|5900000000017|Farba biała 1 l|Farba biała|PLN|20.50|23.00|1|szt.|Alfa|Alfa|1|1.00000000|1.00000000|",
                    "MAG|2|A-200|5900000000024|Farba szara 5 l|Farba szara 5 l|PLN|89.99|23.00|1|szt.|Alfa|Alfa|1|1.00000000|1.00000000|" }, cycle.ExportFile("PRO").Skip(1));
                // The stock value is quantity times price: 40 × 20.50 = 820.00 and 12 × 89.99 =
                // 1079.88.
                Assert.Equal(new[] { "MAG|1|40.0000|1|Alfa|820.00|PLN|" + dzis + "|", "MAG|2|12.0000|1|Alfa|1079.88|PLN|" + dzis + "|" }, cycle.ExportFile("STO").Skip(1));
                string[] sal = cycle.ExportFile("SAL");
                Assert.Equal("INV|MAG|FV 1/03/2025|PLN|1||||||2025-03-05|2025-03-05||", sal[1]);
                // An item line of that invoice: quantity 10 at 20.50 gives 205.00, with purchase
                // price 15.00.
                Assert.Equal("1|1|1|Alfa|10.0000||||20.50|205.00||0.00||15.00|||0|||||", sal[3]);
                // A receipt goes to the retail client "1".
                Assert.Contains("REC|MAG|PA 1/04/2025|PLN|1||||||2025-04-10|2025-04-10||", sal);
                // The sum lines close the file: a FROM_DATE|TO_DATE header, then the range from
                // the day passed to Cykl up to today.
                Assert.Equal(new[] { "FROM_DATE|TO_DATE|", "2025-03-01|" + dzis + "|" }, sal.Skip(sal.Length - 2));
                // Products and clients that are not blocked are active (1).
                string[] cus = cycle.ExportFile("CUS");
                Assert.Contains("MAG|2|2|Dom i Ogród Nowak sp. z o.o.|Dom i Ogród Nowak||PL|Tarnów|33-100|Krakowska 12/3||9490002222|1|||małopolskie||||", cus);
                // The retail client comes last, with placeholder city, postal code and tax number.
                Assert.Equal("MAG|1|1|Sprzedaż detaliczna|Sprzedaż detaliczna||PL|BRAK|00000|BRAK||0000000000|1|||||||", cus.Last());
            }
        }

        [Fact]
        public void OrderFileWithUnitsByShortNameBecomesAnOrderAndOneWithAnUnknownUnitIsRefused()
        {
            using (var cycle = new ServiceCycle(Wersja))
            {
                // Units are looked up by short name. opak. and kg exist and beczka does not, so
                // ORD_2 is refused. ORD_1's first item has UNIT_QUANTITY 12 and QUANTITY 2 and is
                // saved as 2 opak., so QUANTITY becomes ZAMOWIONO.
                cycle.AddImportFile("ORD_1.zam", NaglowekOrd, Zamowienie("ZK/60/1"), PozycjeOrd,
                    "1|1|5900000000017|Farba biała 1 l|12|2|opak.|0|0|0|", "2|4|5900000000048|Mąka pszenna 1 kg|5|5|kg|0|0|0|");
                cycle.AddImportFile("ORD_2.zam", NaglowekOrd, Zamowienie("ZK/60/2"), PozycjeOrd, "1|1|5900000000017|Farba biała 1 l|1|1|beczka|0|0|0|");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ORD_1.zam")));
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ORD_2.ERR")));
                // NUMER takes the client's order number, and INFORMACJE_DODATKOWE takes the
                // employee's first and last name from the header.
                DataTable pozycje = StandIn.Read("select p.ID_ARTYKULU, p.ZAMOWIONO, p.JEDNOSTKA, z.ID_KONTRAHENTA, z.NUMER, z.INFORMACJE_DODATKOWE from POZYCJA_ZAMOWIENIA p join ZAMOWIENIE z on z.ID_ZAMOWIENIA = p.ID_ZAMOWIENIA where z.NR_ZAM_KLIENTA = 'ZK/60/1' order by p.ID_ARTYKULU");
                Assert.Equal(new[] { "1 2 opak. 2 ZK/60/1 Anna Nowak", "4 5 kg 2 ZK/60/1 Anna Nowak" },
                    pozycje.Rows.Cast<DataRow>().Select(r => string.Format("{0} {1:0.##} {2} {3} {4} {5}", r.ItemArray)));
                Assert.Equal(0, StandIn.Read("select * from ZAMOWIENIE where NR_ZAM_KLIENTA = 'ZK/60/2'").Rows.Count);
            }
        }

        [Fact]
        public void InquiryIsSavedAndAnsweredWithItsIdPeriodAndSales()
        {
            using (var cycle = new ServiceCycle(Wersja))
            {
                cycle.AddImportFile("ASK_1.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-60-1|2025-03-01|2025-03-31",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-60-1|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ASK_1.TXT")));
                // Producent is stored as the format name followed by a producer name.
                Assert.Equal("Format_6_0 Nieokreślony", StandIn.Read("select Producent from JALLELIX_ASK_Header where ID_ASK = 'ASK-60-1'").Rows[0][0]);
                string[] rpk = cycle.ExportFile("RPK");
                Assert.Equal("ASK-60-1|2025-03-01|2025-03-31|", rpk[1]);
                // Each sale gives store, article, quantities, value and date: 2 × 89.99 = 179.98.
                // The KFA correction carries negative values, -1 × 20.50 = -20.50.
                Assert.Equal(new[] { "MAG|1|TOTAL_PIWO|FK|GrupaCalvilio|PLN|10.0000|10.0000|205.00|2025-03-05|", "MAG|2|TOTAL_PIWO|FK|GrupaCalvilio|PLN|2.0000|2.0000|179.98|2025-03-20|",
                    "MAG|1|TOTAL_PIWO|KFA|GrupaCalvilio|PLN|-1.0000|-1.0000|-20.50|2025-03-25|" }, rpk.Skip(3));
            }
        }

        [Fact]
        public void ClientsWhoPayNoVatGoToRetailAndACorrectionNamesWhatItCorrects()
        {
            // MAG2's June documents fall inside a range that starts on 2025-06-01.
            using (var cycle = Cykl("MAG2", new DateTime(2025, 6, 1)))
            {
                cycle.Run();

                string[] sal = cycle.ExportFile("SAL");
                // Filtering on |MAG2| keeps only this store's document headers. FV 302 is exported
                // with client 1 although it is an invoice. The INC line names FV 301 and that
                // invoice's date.
                Assert.Equal(new[] { "INV|MAG2|FV 301/06/2025|PLN|2||||||2025-06-03|2025-06-02||", "REC|MAG2|PA 301/06/2025|PLN|1||||||2025-06-10|2025-06-10||",
                    "INC|MAG2|FVK 301/06/2025|PLN|2|FV 301/06/2025|||||2025-06-16|2025-06-16|2025-06-03|", "INV|MAG2|FV 302/06/2025|PLN|1||||||2025-06-20|2025-06-20||" },
                    sal.Where(l => l.Contains("|MAG2|")));
                // The correction's line takes the number of the line it corrects and its values before.
                Assert.Contains("301|1|1|Alfa|3.0000||4.0000||20.00|60.00|80.00|13.80|18.40|15.00|||0|||||", sal);
            }
        }

        /// <summary>
        /// With false, articles 1 to 3 are exported; with true, article 5 is added as well.
        /// </summary>
        [Theory]
        [InlineData("false", "1|2|3")]
        [InlineData("true", "1|2|3|5")]
        public void CompetitionProductsByTradeIndexJoinTheProducersProductsInOneOrAllStores(string wszystkieMagazyny, string idArtykulow)
        {
            using (var cycle = Cykl("MAG", new DateTime(2025, 3, 1)))
            {
                // Article 3 (Beta) alone has a trade index; all have a catalogue index.
                cycle.Set("AllStoreExport", wszystkieMagazyny).Set("CanExportCompetitionProducts", "true")
                    .Set("CompetitionProductsFieldIdent", "Indeks_handlowy").Run();

                // Field 1 of each PRO line is the article id.
                Assert.Equal(idArtykulow, string.Join("|", cycle.ExportFile("PRO").Skip(1).Select(l => l.Split('|')[1])));
            }
        }

        [Fact]
        public void PurchasePriceModeSendsOnlyThePurchasePrice()
        {
            using (var cycle = Cykl("MAG", new DateTime(2025, 3, 1)))
            {
                // In purchase-price mode the sales price and value become 0.00 while the purchase
                // price 15.00 stays.
                cycle.Set("PriceRange", "Ceny zakupu").Run();

                Assert.Contains("1|1|1|Alfa|10.0000||||0.00|0.00||0.00||15.00|||0|||||", cycle.ExportFile("SAL"));
            }
        }
    }
}
