/*
 * Drives the Format_4_0 plug-in through ServiceCycle. Each test builds a cycle, may set
 * configuration keys with chained Set calls, and may drop pipe-separated import files with
 * AddImportFile. It then calls Run once and checks what that run left behind. Exports are read
 * with ExportFile as an array of lines, where index 0 is the header and null means no file was
 * written. Imports are judged by where the file lands (Recv when accepted, an .ERR file in Import
 * when refused), by messages in Log, and by querying the saved rows through StandIn.Read.
 */
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The Format_4_0 plug-in's jobs, run by the service start on the stand-in.
    /// </summary>
    public class Format40Tests
    {
        /// <summary>
        /// Header of an order file. Its field order is the order of the values Zamowienie builds,
        /// so a column added here needs a value at the same position there.
        /// </summary>
        internal const string NaglowekZam = "ZRODLO_CEL|ID_MAG|NR_ZAM|DATA_ZAM|DATA_DOST|ID_WALUTA|WART_NETTO|WART_BRUTTO|ID_PRAC|NAZWISKO|IMIE|ID_KLT|NAZWA|MIASTO|ULICA|NR_LOK|NIP|TYP_ZAM|DOST_MIN|PLAT_TERMIN|PLAT_METOD|RABAT_ZAM|UWAGI|WSK_PRM|ID_PRM_JALLELIX|NAZWA_PRM";
        /// <summary>
        /// Header of the item section. Each item line after it carries nine values, for example
        /// item 1, article id 1, EAN, name, quantity 10, unit id 1, net 20.50, gross 25.22 and
        /// discount 0.
        /// </summary>
        internal const string PozycjeZam = "NR_POZ|ID_ASO|EAN|NAZWA|ILOSC|ID_JED|CENA_NETTO|CENA_BRUTTO|RABAT";

        /// <summary>
        /// Builds one order header line from a warehouse symbol and an order number; every other
        /// field is fixed. NR_ZAM is what the tests later find in NR_ZAM_KLIENTA, and ID_KLT 2 and
        /// ID_PRAC 7 reappear as the saved client and employee.
        /// </summary>
        internal static string Zamowienie(string magazyn, string numer)
        {
            return "PH|" + magazyn + "|" + numer + "|2025-03-05|2025-03-07|PLN|384.48|472.91|7|Nowak|Anna|2|Dom i Ogród Nowak|Tarnów|Krakowska 12|3|9490002222|STD|0|14|przelew|0|Dostawa rano|0|0|BRAK";
        }

        [Fact]
        public void ExportWritesTheFilesOfTheCriterionsArticles()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                // Run returns 0 here. Later tests ignore the return value and check files and the
                // log instead.
                Assert.Equal(0, cycle.Run());

                string[] aso = cycle.ExportFile("ASO");
                Assert.StartsWith("ID_MAG|ID_ASO|NR_FAB|EAN|", aso[0]);
                // Field 2 of an ASO line is NR_FAB (after ID_MAG and ID_ASO), so with no criterion
                // settings only the two A- articles are exported, in this order.
                Assert.Equal(new[] { "A-100", "A-200" }, aso.Skip(1).Select(l => l.Split('|')[2]));
                // The header plus one line for each of the two exported articles.
                Assert.Equal(3, cycle.ExportFile("SMG").Length);
                Assert.Contains(cycle.ExportFile("KLT"), l => l.StartsWith("MAG|2|2|Dom i Ogród Nowak sp. z o.o.|"));
                // The expected lines end with a trailing pipe, so this exact comparison also pins
                // down that terminator.
                Assert.Equal(new[] { "MAG|1|Farby Alfa|A|1|0|", "MAG|1|Farby Alfa|A|2|0|", "MAG|2|Sklepy stałe|K|1|0|" }, cycle.ExportFile("GRK").Skip(1));
                Assert.Equal(new[] { "MAG|1|A1|K2|5.00|0|" }, cycle.ExportFile("RGB").Skip(1));
            }
        }

        [Fact]
        public void ConfiguredStoreSymbolIsTheStoreIdOfTheFiles()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                // StoreSymbol replaces MAG in the first column of the data lines. The lowercase
                // value is expected exactly as given.
                cycle.Set("StoreSymbol", "mag").Run();

                foreach (string kind in new[] { "ASO", "GRK", "RGB" })
                    Assert.All(cycle.ExportFile(kind).Skip(1), l => Assert.StartsWith("mag|", l));
            }
        }

        /// <summary>
        /// Each row sets a criterion method and its value. Like takes a pattern with % wildcards,
        /// so %lf% matches Alfa but not Beta. Separated takes a comma list of quoted names.
        /// </summary>
        [Theory]
        [InlineData("Equal", "Beta", new[] { "B-100", "B-200" })]
        [InlineData("Like", "%lf%", new[] { "A-100", "A-200" })]
        [InlineData("Separated", "'Alfa','Beta'", new[] { "A-100", "A-200", "B-100", "B-200" })]
        public void EachProductCriterionMethodSelectsItsArticles(string method, string value, string[] indeksy)
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.Set("MethodIdentProducts", method).Set("ValueIdentProducts", value).Run();

                // The article numbers are compared as an ordered sequence.
                Assert.Equal(indeksy, cycle.ExportFile("ASO").Skip(1).Select(l => l.Split('|')[2]));
            }
        }

        [Fact]
        public void CriterionThatMatchesNothingWritesNoArticleFile()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                // Only the value changes, so whatever method applies by default is kept, and no
                // article matches Gamma.
                cycle.Set("ValueIdentProducts", "Gamma").Run();

                // An empty article set writes no ASO file at all, while the client export still
                // runs.
                Assert.Null(cycle.ExportFile("ASO"));
                Assert.NotNull(cycle.ExportFile("KLT"));
            }
        }

        [Fact]
        public void OrderFileBecomesAnOrderAndABadOneIsRefused()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                // ZAM_1 names two known articles. ZAM_2's only item names article 999, which
                // produces the not-found message below, so that whole file is refused.
                cycle.AddImportFile("ZAM_1.zam", NaglowekZam, Zamowienie("MAG", "ZK/40/1"), PozycjeZam,
                    "1|1|5900000000017|Farba biała 1 l|10|1|20.50|25.22|0", "2|2|5900000000024|Farba szara 5 l|2|1|89.99|110.69|0");
                cycle.AddImportFile("ZAM_2.zam", NaglowekZam, Zamowienie("MAG", "ZK/40/2"), PozycjeZam,
                    "1|999|5900000009999|Artykuł nieznany|1|1|10.00|12.30|0");

                cycle.Run();

                // An accepted file appears in Recv under its own name. A refused one appears in
                // Import with the .ERR extension.
                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ZAM_1.zam")));
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_2.ERR")));
                Assert.Contains("Nie znaleziono artykułu Artykuł nieznany id: 999.", cycle.Log);
                // Joins the saved items to their order, so that each item can be compared as one
                // string together with its client, employee and number format.
                DataTable pozycje = StandIn.Read("select p.ID_ARTYKULU, p.ZAMOWIONO, p.JEDNOSTKA, z.ID_KONTRAHENTA, z.ID_PRACOWNIKA, z.NUM_FORMAT from POZYCJA_ZAMOWIENIA p join ZAMOWIENIE z on z.ID_ZAMOWIENIA = p.ID_ZAMOWIENIA where z.NR_ZAM_KLIENTA = 'ZK/40/1' order by p.ID_ARTYKULU");
                // {1:0.##} drops trailing zeros, so a quantity of 10 prints as 10. Unit id 1 from
                // the file is saved as the unit name szt., and 2 and 7 come from the header fields
                // ID_KLT and ID_PRAC.
                Assert.Equal(new[] { "1 10 szt. 2 7 JALLELIX #####/$$", "2 2 szt. 2 7 JALLELIX #####/$$" },
                    pozycje.Rows.Cast<DataRow>().Select(r => string.Format("{0} {1:0.##} {2} {3} {4} {5}", r.ItemArray)));
                // No order header is saved for the refused file.
                Assert.Equal(0, StandIn.Read("select * from ZAMOWIENIE where NR_ZAM_KLIENTA = 'ZK/40/2'").Rows.Count);
            }
        }

        [Fact]
        public void UnknownWarehouseOrCompanyRefusesTheOrderWithItsMessage()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                // ZAM_3 names warehouse BRAK and is refused for its symbol. ZAM_4 is fine in
                // itself but is refused because CompanyName names a company that is not found.
                cycle.AddImportFile("ZAM_3.zam", NaglowekZam, Zamowienie("BRAK", "ZK/40/3"), PozycjeZam, "1|1|5900000000017|Farba biała 1 l|1|1|20.50|25.22|0");
                cycle.AddImportFile("ZAM_4.zam", NaglowekZam, Zamowienie("MAG", "ZK/40/4"), PozycjeZam, "1|1|5900000000017|Farba biała 1 l|1|1|20.50|25.22|0");
                cycle.Set("CompanyName", "Firma Nieznana").Run();

                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_3.ERR")));
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_4.ERR")));
                Assert.Contains("Błędny symbol magazynu!", cycle.Log);
                // The log also records a failed first attempt.
                Assert.Contains("pierwsza próba nieudana", cycle.Log);
                Assert.Contains("Nie znaleziono firmy o nazwie Firma Nieznana.", cycle.Log);
            }
        }

        [Fact]
        public void InquiryIsSavedAndAnsweredWithItsSalesAndAnEmptyNameIsRefused()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                // An inquiry file has a header section with its id and date range, followed by an
                // item section. ASK_2's only item has an empty NAZWA.
                cycle.AddImportFile("ASK_1.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-40-1|2025-03-01|2025-03-31",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-40-1|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l", "ASK-40-1|MAG|2|FARBY|SPRZEDAZ|Farba szara 5 l");
                cycle.AddImportFile("ASK_2.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-40-2|2025-03-01|2025-03-31",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-40-2|MAG|1|FARBY|SPRZEDAZ|");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ASK_1.TXT")));
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ASK_2.ERR")));
                Assert.Contains("Brak pola NAZWA w pozycji o id artykułu: 1 dla zapytania: ASK-40-2", cycle.Log);
                // Both items of the accepted inquiry are stored under its id.
                Assert.Equal(2, StandIn.Read("select * from JALLELIX_ASK_Pozycje where ID_ASK = 'ASK-40-1'").Rows.Count);
                // rpk[1] repeats the inquiry's id and period. Sales lines start at index 3, and
                // their field 9 is the sale date.
                string[] rpk = cycle.ExportFile("RPK");
                Assert.Equal("ASK-40-1|2025-03-01|2025-03-31|", rpk[1]);
                Assert.Equal(new[] { "2025-03-05", "2025-03-20", "2025-03-25" }, rpk.Skip(3).Select(l => l.Split('|')[9]));
            }
        }

        [Fact]
        public void InquiryOverAllStoresWithAValueListIsAnsweredWithItsSales()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.AddImportFile("ASK_3.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-40-3|2025-03-01|2025-03-31",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-40-3|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");
                // Exporting all stores with a Separated list of one quoted name yields the same
                // three March sales as the default store setup.
                cycle.Set("AllStoreExport", "true").Set("MethodIdentProducts", "Separated").Set("ValueIdentProducts", "'Alfa'").Run();

                Assert.Equal(new[] { "2025-03-05", "2025-03-20", "2025-03-25" }, cycle.ExportFile("RPK").Skip(3).Select(l => l.Split('|')[9]));
            }
        }
    }
}
