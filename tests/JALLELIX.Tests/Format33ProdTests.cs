/*
 * Runs this plug-in's export and import jobs through ServiceCycle against the seeded database and
 * checks the pipe-separated files it writes and the rows it saves. Each test builds a cycle with
 * Cykl, changes settings with Set, may add import files with AddImportFile, and calls Run once. It
 * then reads export files by their prefix with ExportFile, checks the Recv and Import folders and
 * the Log text, and reads tables through StandIn.Read. Every cycle sits in a using block, so it is
 * disposed when its test ends.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The Format_3_3_FENBELIX_Prod plug-in's jobs, run by the service start on the stand-in; its
    /// sales documents sit in store MAG2 in June 2025 (seed 30_format33prod.sql).
    /// </summary>
    public class Format33ProdTests
    {
        private const string Wersja = "Format_3_3_FENBELIX_Prod";
        /// <summary>
        /// In this layout the order and delivery dates are the last two header columns, and
        /// Zamowienie writes its values in the same order.
        /// </summary>
        private const string NaglowekZam = "ZRODLO_CEL|ID_MAG|NR_ZAM|ID_PRAC|NAZWISKO|IMIE|ID_KLT|NAZWA|MIASTO|ULICA|NR_LOK|NIP|TYP_ZAM|RABAT_ZAM|UWAGI|WSK_PRM|ID_PRM_JALLELIX|NAZWA_PRM|DATA_ZAM|DATA_DOST";
        private const string PozycjeZam = "NR_POZ|ID_ASO|EAN|NAZWA|ILOSC_SZT|ILOSC|ID_JED|RABAT";

        /// <summary>
        /// Store MAG2, the export range from 2025-06-01 to today.
        /// </summary>
        private static ServiceCycle Cykl()
        {
            // ReportExportNumDays is the count of whole days from the first day of the seed month
            // to today, so the x-days range always begins on that first day: 40 days after it, the
            // setting is "40" and Begin is today minus 40 days.
            return new ServiceCycle(Wersja).Set("StoreSymbol", "MAG2").Set("AutomatExportRange", "x poprzednich dni")
                .Set("ReportExportNumDays", (DateTime.Today - new DateTime(2025, 6, 1)).Days.ToString());
        }

        private static string Zamowienie(string numer, string idPrac)
        {
            // Values follow NaglowekZam: store MAG2, the order number, the employee id given by
            // idPrac, client id 2, and the order and delivery dates last.
            return "PH|MAG2|" + numer + "|" + idPrac + "|Nowak|Anna|2|Dom i Ogród Nowak|Tarnów|Krakowska 12|3|9490002222|STD|0|Dostawa rano|0|0|BRAK|2025-06-05|2025-06-07";
        }

        [Fact]
        public void ExportWritesArticlesSalesDocumentsAndTheirClients()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("ClientExportRangeType", "OnlyInReport");
                Assert.Equal(0, cycle.Run());

                // Skip(1) drops the header line; only one article line is expected for store MAG2.
                Assert.Equal(new[] { "MAG2|5|A-300|5900000000055|Farba biała 10 l|Farba biała 10 l|PLN|160.00|23.00|1|szt.|Alfa|Alfa|0|1.000000|" }, cycle.ExportFile("ASO").Skip(1));
                string[] rps = cycle.ExportFile("RPS");
                // Receipts and clients who pay no VAT go to the retail client "1"; a correction names
                // the corrected document and its line carries the quantity and values before.
                Assert.Equal(new[] { "FK|MAG2|FV 301/06/2025|PLN|2|||PH7|Anna Nowak||2025-06-03|2025-06-02||", "PA|MAG2|PA 301/06/2025|PLN|1||||||2025-06-10|2025-06-10||",
                    "KFA|MAG2|FVK 301/06/2025|PLN|2|FV 301/06/2025||PH7|Anna Nowak||2025-06-16|2025-06-16|2025-06-03|", "FK|MAG2|FV 302/06/2025|PLN|1||||||2025-06-20|2025-06-20||" },
                    rps.Where(l => l.Contains("|MAG2|")));
                // A correction line: quantity 3 after and 4 before, values 60.00 = 3 × 20.00 and
                // 80.00 = 4 × 20.00, and VAT 13.80 and 18.40 at 23%.
                Assert.Contains("301|1|1|Alfa|3.0000|4.0000|20.00|60.00|80.00|13.80|18.40|15.00||20.50||||||", rps);
                // A packaging line is numbered after the million; the Beta line is left out.
                Assert.Equal(new[] { "301|1|1|Alfa|4.0000|0.0000|20.00|80.00|0.00|18.40|0.00|15.00||20.50||||||", "1000303|301|1|Alfa|2.0000|0.0000|5.00|10.00|0.00|2.30|0.00|4.00||5.00||||||" },
                    rps.Skip(3).Take(2));
                // The retail client 1 comes after the VAT-paying client 2, with placeholder name,
                // postcode and tax number and a 1 in the last column.
                Assert.Equal(new[] { "MAG2|2|2|Dom i Ogród Nowak sp. z o.o.|Dom i Ogród Nowak|PL|Tarnów|33-100|Krakowska 12/3||9490002222|0|",
                    "MAG2|1|1|Sprzedaż detaliczna|Sprzedaż detaliczna|PL|BRAK|00000|BRAK||0000000000|1|" }, cycle.ExportFile("KLT").Skip(1));
            }
        }

        [Fact]
        public void ClientsWhoPayNoVatAreLeftOutAndRetailComesOnce()
        {
            using (var cycle = Cykl())
            {
                // Even with All, the client who pays no VAT is left out; Single fails unless
                // exactly one retail line is written.
                cycle.Set("ClientExportRangeType", "All").Run();

                string[] klt = cycle.ExportFile("KLT");
                Assert.DoesNotContain(klt, l => l.Contains("|Jan Prywatny|"));
                Assert.Contains(klt, l => l.StartsWith("MAG2|2|2|Dom i Ogród Nowak sp. z o.o.|"));
                Assert.StartsWith("MAG2|1|1|Sprzedaż detaliczna|", klt.Single(l => l.StartsWith("MAG2|1|")));
            }
        }

        [Fact]
        public void PurchasePriceModeSellsAtThePurchasePrice()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("PriceRange", "Ceny zakupu w cenie sprzedaży").Run();

                // Price 15.00 replaces 20.00, so the value is 60.00 = 4 × 15.00, while the VAT
                // columns and the last price column are 0.00.
                Assert.Contains("301|1|1|Alfa|4.0000|0.0000|15.00|60.00|0.00|0.00|0.00|15.00||0.00||||||", cycle.ExportFile("RPS"));
            }
        }

        [Fact]
        public void CompetitionProductsOfTheTradeIndexComeBesideTheEqualProducerInAllStores()
        {
            using (var cycle = Cykl())
            {
                // With AllStoreExport, articles from every store are considered, so ids beyond
                // MAG2's single article appear.
                cycle.Set("AllStoreExport", "true").Set("CanExportCompetitionProducts", "true").Set("CompetitionProductsFieldIdent", "Indeks_handlowy").Run();

                // Alfa by equality, and the Beta brush, the only article with a trade index.
                Assert.Equal(new[] { "1", "2", "3", "5" }, cycle.ExportFile("ASO").Skip(1).Select(l => l.Split('|')[1]));
            }
        }

        [Fact]
        public void OrderFileBecomesAnOrderAndABadOneIsRefused()
        {
            using (var cycle = Cykl())
            {
                // Three orders: one with a numeric employee id, one with a non-numeric id, and one
                // naming the unknown article 999, which must refuse its whole file.
                cycle.AddImportFile("ZAM_331.zam", NaglowekZam, Zamowienie("ZK/33/1", "7"), PozycjeZam, "1|5|5900000000055|Farba biała 10 l|3|3|1|0");
                cycle.AddImportFile("ZAM_332.zam", NaglowekZam, Zamowienie("ZK/33/2", "PH7"), PozycjeZam, "1|5|5900000000055|Farba biała 10 l|1|1|1|0");
                cycle.AddImportFile("ZAM_333.zam", NaglowekZam, Zamowienie("ZK/33/3", "7"), PozycjeZam, "1|999|5900000009999|Artykuł nieznany|1|1|1|0");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ZAM_331.zam")));
                // A file that was read shows up in Recv; the refused one stays in Import with the
                // .ERR extension, and the log names the missing article.
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_333.ERR")));
                Assert.Contains("Nie znaleziono artykułu Artykuł nieznany id: 999.", cycle.Log);
                // A non-numeric employee id leaves the order's default employee (1).
                DataTable zamowienia = StandIn.Read("select z.NR_ZAM_KLIENTA, z.ID_KONTRAHENTA, z.ID_MAGAZYNU, z.ID_PRACOWNIKA, z.INFORMACJE_DODATKOWE, p.ID_ARTYKULU, p.ZAMOWIONO, p.JEDNOSTKA from ZAMOWIENIE z join POZYCJA_ZAMOWIENIA p on p.ID_ZAMOWIENIA = z.ID_ZAMOWIENIA where z.NR_ZAM_KLIENTA like 'ZK/33/%' order by z.NR_ZAM_KLIENTA");
                // The format 0.## prints the quantity 3.0000 as 3; no row of ZK/33/3 is expected,
                // so the refused order saves nothing.
                Assert.Equal(new[] { "ZK/33/1 2 2 7 Anna Nowak 5 3 szt.", "ZK/33/2 2 2 1 Anna Nowak 5 1 szt." },
                    zamowienia.Rows.Cast<DataRow>().Select(r => string.Format("{0} {1} {2} {3} {4} {5} {6:0.##} {7}", r.ItemArray)));
            }
        }

        [Fact]
        public void InquiryIsSavedAndAnsweredWithOneItemPerSalesLine()
        {
            using (var cycle = Cykl())
            {
                // The inquiry file holds two header-and-row pairs: the inquiry id with its period,
                // then its items.
                cycle.AddImportFile("ASK_331.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-33-1|2025-06-01|2025-06-30",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-33-1|MAG2|1|FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ASK_331.TXT")));
                Assert.Equal(1, StandIn.Read("select * from JALLELIX_ASK_Pozycje where ID_ASK = 'ASK-33-1'").Rows.Count);
                // rpk[0] is the header, rpk[1] echoes the inquiry, and answer lines start at index
                // 3; columns 1, 3, 6, 8 and 9 are compared, and the correction gives quantity
                // -1.0000 and value -20.00 = -1 × 20.00.
                string[] rpk = cycle.ExportFile("RPK");
                Assert.Equal("ASK-33-1|2025-06-01|2025-06-30|", rpk[1]);
                // The correction 4 -> 3 gives its change.
                Assert.Equal(new[] { "2|FK|4.0000|80.00|2025-06-03", "2|FK|2.0000|10.00|2025-06-03", "|PA|1.0000|89.99|2025-06-10", "2|KFA|-1.0000|-20.00|2025-06-16", "301|FK|1.0000|89.99|2025-06-20" },
                    rpk.Skip(3).Select(l => l.Split('|')).Select(c => string.Join("|", c[1], c[3], c[6], c[8], c[9])));
            }
        }

        [Fact]
        public void InquiryIsAnsweredForAListOfProducers()
        {
            using (var cycle = Cykl())
            {
                // The producer list is given as a quoted value, and with only Alfa listed the same
                // five sales lines answer the inquiry.
                cycle.Set("MethodIdentProducts", "Separated").Set("ValueIdentProducts", "'Alfa'");
                cycle.AddImportFile("ASK_332.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-33-2|2025-06-01|2025-06-30",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-33-2|MAG2|1|FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                Assert.Equal(new[] { "FK", "FK", "PA", "KFA", "FK" }, cycle.ExportFile("RPK").Skip(3).Select(l => l.Split('|')[3]));
            }
        }
    }
}
