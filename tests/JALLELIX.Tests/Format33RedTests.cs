/*
 * Runs this plug-in's export and import jobs through ServiceCycle against the seeded store MAG
 * data and checks the pipe-separated files and saved rows they produce. Besides articles, sales
 * documents, clients, orders and inquiries, it covers the stock file, a unified store selection
 * and an exception producer matched whatever its case. The last two tests skip the cycle: they
 * write price settings into the configuration singleton and ask PriceSettingsResolver directly for
 * the price a producer gets and whether its prices are exported.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The Format_3_3_RED plug-in's jobs, run by the service start on the stand-in; its sales
    /// documents sit in store MAG in May 2025 (seed 35_format33red.sql).
    /// </summary>
    public class Format33RedTests
    {
        private const string Wersja = "Format_3_3_RED";
        /// <summary>
        /// Here the order and delivery dates follow TYP_ZAM, before the discount and remarks, and
        /// Zamowienie keeps that order.
        /// </summary>
        private const string NaglowekZam = "ZRODLO_CEL|ID_MAG|NR_ZAM|ID_PRAC|NAZWISKO|IMIE|ID_KLT|NAZWA|MIASTO|ULICA|NR_LOK|NIP|TYP_ZAM|DATA_ZAM|DATA_DOST|RABAT_ZAM|UWAGI|WSK_PRM|ID_PRM_JALLELIX|NAZWA_PRM";
        private const string PozycjeZam = "NR_POZ|ID_ASO|EAN|NAZWA|ILOSC_SZT|ILOSC|ID_JED|RABAT";

        /// <summary>
        /// Store MAG, the export range from 2025-05-01 to today.
        /// </summary>
        private static ServiceCycle Cykl()
        {
            // ReportExportNumDays counts whole days from the first day of the seed month to today,
            // so Begin lands on that day and the period line ends today.
            return new ServiceCycle(Wersja).Set("AutomatExportRange", "x poprzednich dni")
                .Set("ReportExportNumDays", (DateTime.Today - new DateTime(2025, 5, 1)).Days.ToString());
        }

        private static string Zamowienie(string numer)
        {
            // Employee id 7 and client id 2 are fixed; only the order number varies.
            return "PH|MAG|" + numer + "|7|Nowak|Anna|2|Dom i Ogród Nowak|Tarnów|Krakowska 12|3|9490002222|STD|2025-05-20|2025-05-22|0|Dostawa rano|0|0|BRAK";
        }

        [Fact]
        public void ExportWritesArticlesStockSalesDocumentsAndVatPayingClients()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("ClientExportRangeType", "OnlyInReport").Set("DocumentRPSSumLine", "true");
                Assert.Equal(0, cycle.Run());

                Assert.Equal(new[] { "MAG|1|A-100|5900000000017|Farba biała 1 l|Farba biała|PLN|20.50|23.00|1|szt.|Alfa|Alfa|0|6.000000|",
                    "MAG|2|A-200|5900000000024|Farba szara 5 l|Farba szara 5 l|PLN|89.99|23.00|1|szt.|Alfa|Alfa|0|1.000000|" }, cycle.ExportFile("ASO").Skip(1));
                string dzis = DateTime.Today.ToString("yyyy-MM-dd");
                // Stock lines carry today's date, the quantity and its value at the sales price:
                // 40 × 20.50 = 820.00 and 12 × 89.99 = 1079.88.
                Assert.Equal(new[] { "MAG|1|" + dzis + "|40.0000|1|Alfa|820.00|PLN|", "MAG|2|" + dzis + "|12.0000|1|Alfa|1079.88|PLN|" }, cycle.ExportFile("SMG").Skip(1));
                string[] rps = cycle.ExportFile("RPS");
                // A correction names the corrected document; a collective-invoice correction names
                // each line's invoice instead.
                Assert.Equal(new[] { "FK|MAG|FV 351/05/2025|PLN|2025-05-06|2025-05-05|1||||PH7||Dostawa rano|", "FK|MAG|FV 352/05/2025|PLN|2025-05-12|2025-05-12|352|||||||",
                    "KFA|MAG|FVK 351/05/2025|PLN|2025-05-19|2025-05-19|1|FV 351/05/2025|2025-05-06||PH7||Zwrot 1 szt.|", "KFZ|MAG|FVK 352/05/2025|PLN|2025-05-26|2025-05-26|1||||||Rabat posprzedażowy|",
                    "FK|MAG|FV 353/05/2025|PLN|2025-05-28|2025-05-28|351|||||||" }, rps.Where(l => l.Contains("/05/2025|PLN|")));
                // A correction of 6 to 5 at 20.00: values 100.00 and 120.00, and VAT 23.00 and
                // 27.60 at 23%.
                Assert.Contains("351|1|1|Alfa|5.0000|6.0000|20.00|100.00|120.00|23.00|27.60|15.00||20.50||||||", rps);
                // A collective-invoice correction line names its invoice after the last price: 10
                // × 19.50 = 195.00 against 10 × 20.50 = 205.00, with VAT 44.85 and 47.15.
                Assert.Contains("1|1|1|Alfa|10.0000|10.0000|19.50|195.00|205.00|44.85|47.15|15.00||20.50|FV 1/03/2025|||||", rps);
                Assert.DoesNotContain(rps, l => l.StartsWith("352|3|"));
                // The file ends with a period block: its header, then the range from the seed
                // month's first day to today and the kind of date it filters on.
                Assert.Equal(new[] { "DATA_OD|DATA_DO|RODZ_DATA|", "2025-05-01|" + dzis + "|DATA_WYST|" }, rps.Skip(rps.Length - 2));
                // The payer of client 352 comes too; client 351 pays no VAT and client 1 is the retail entry.
                string[] klt = cycle.ExportFile("KLT");
                Assert.Contains("MAG|352|2|Dom i Ogród Nowak filia Myślenice|Nowak filia|PL|Myślenice|32-400|Rynek 8||9490002222|0|", klt);
                Assert.Contains("MAG|2|2|Dom i Ogród Nowak sp. z o.o.|Dom i Ogród Nowak|PL|Tarnów|33-100|Krakowska 12/3||9490002222|0|", klt);
                Assert.DoesNotContain(klt, l => l.StartsWith("MAG|351|"));
                // Single fails unless the retail client 1 is written exactly once, with
                // placeholder name, postcode and tax number.
                Assert.Equal("MAG|1|1|Sprzedaż detaliczna|Sprzedaż detaliczna|PL|BRAK|00000|BRAK||0000000000|1|", klt.Single(l => l.StartsWith("MAG|1|")));
            }
        }

        [Fact]
        public void UnifiedWarehouseSelectionExportsTheSelectedStores()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("UseUnifiedWarehouseSelection", "true");
                // The selected stores are written as one element with a string child per store
                // symbol.
                cycle.Conf.Add(new XElement("SelectedStoreSymbols", new XElement("string", "MAG"), new XElement("string", "MAG2")));
                cycle.Run();

                // Only the store and id columns are compared: the articles of both stores come
                // out, and each store gets its own retail client line.
                Assert.Equal(new[] { "MAG|1", "MAG|2", "MAG2|5" }, cycle.ExportFile("ASO").Skip(1).Select(l => string.Join("|", l.Split('|').Take(2))));
                Assert.Equal(new[] { "MAG|1", "MAG2|1" }, cycle.ExportFile("KLT").Where(l => l.Contains("|Sprzedaż detaliczna|")).Select(l => string.Join("|", l.Split('|').Take(2))));
            }
        }

        [Fact]
        public void CompetitionProductsOfTheTradeIndexComeBesideTheEqualProducerInAllStores()
        {
            using (var cycle = Cykl())
            {
                // With AllStoreExport, articles from every store are considered, so ids from
                // outside store MAG appear.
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
                // The first order has two lines; the second file names only the unknown article
                // 999 and must be refused.
                cycle.AddImportFile("ZAM_351.zam", NaglowekZam, Zamowienie("ZK/35/1"), PozycjeZam, "1|1|5900000000017|Farba biała 1 l|6|6|1|0", "2|2|5900000000024|Farba szara 5 l|2|2|1|0");
                cycle.AddImportFile("ZAM_352.zam", NaglowekZam, Zamowienie("ZK/35/2"), PozycjeZam, "1|999|5900000009999|Artykuł nieznany|1|1|1|0");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ZAM_351.zam")));
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_352.ERR")));
                Assert.Contains("Nie znaleziono artykułu Artykuł nieznany id: 999.", cycle.Log);
                // Rows are ordered by article, so the two lines of ZK/35/1 come as 1 then 2; 0.##
                // prints 6.0000 as 6, and no row comes from ZK/35/2.
                DataTable zamowienia = StandIn.Read("select z.NUMER, z.ID_KONTRAHENTA, z.ID_MAGAZYNU, z.ID_PRACOWNIKA, z.INFORMACJE_DODATKOWE, p.ID_ARTYKULU, p.ZAMOWIONO, p.JEDNOSTKA from ZAMOWIENIE z join POZYCJA_ZAMOWIENIA p on p.ID_ZAMOWIENIA = z.ID_ZAMOWIENIA where z.NR_ZAM_KLIENTA like 'ZK/35/%' order by p.ID_ARTYKULU");
                Assert.Equal(new[] { "ZK/35/1 2 1 7 Anna Nowak 1 6 szt.", "ZK/35/1 2 1 7 Anna Nowak 2 2 szt." },
                    zamowienia.Rows.Cast<DataRow>().Select(r => string.Format("{0} {1} {2} {3} {4} {5} {6:0.##} {7}", r.ItemArray)));
            }
        }

        [Fact]
        public void InquiryIsSavedAndAnsweredWithItsIdAndPeriod()
        {
            using (var cycle = Cykl())
            {
                cycle.AddImportFile("ASK_351.TXT", "ID_ASK|DATA_OD|DATA_DO", "ASK-35-1|2025-05-01|2025-05-31",
                    "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA", "ASK-35-1|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ASK_351.TXT")));
                Assert.Equal(1, StandIn.Read("select * from JALLELIX_ASK_Pozycje where ID_ASK = 'ASK-35-1'").Rows.Count);
                // rpk[0] is the header and rpk[1] echoes the inquiry; from index 3, columns 1, 3,
                // 9 and 5 are compared, where the correction gives a change of -20.00 and the
                // collective correction gives one negative line per item.
                string[] rpk = cycle.ExportFile("RPK");
                Assert.Equal("ASK-35-1|2025-05-01|2025-05-31|", rpk[1]);
                // A correction's line gives the change from its values before.
                Assert.Equal(new[] { "1|FK|120.00|2025-05-06", "1|FK|85.00|2025-05-06", "352|FK|89.99|2025-05-12", "352|FK|40.00|2025-05-12", "1|KFA|-20.00|2025-05-19",
                    "1|KFZ|-5.00|2025-05-26", "1|KFZ|-10.00|2025-05-26", "351|FK|20.50|2025-05-28" },
                    rpk.Skip(3).Select(l => l.Split('|')).Select(c => string.Join("|", c[1], c[3], c[9], c[5])));
            }
        }

        [Fact]
        public void ExceptionManufacturerMatchesTheProducerWhateverTheCase()
        {
            using (var cycle = Cykl())
            {
                // The lower-case "alfa" still matches producer Alfa, so PriceRange2 applies and
                // every price, value and VAT column is 0.00 while the quantities stay.
                cycle.Set("ExceptionManufacturer", "alfa").Set("PriceRange2", "Bez cen").Run();

                Assert.Equal("MAG|1|A-100|5900000000017|Farba biała 1 l|Farba biała|PLN|0.00|0.00|1|szt.|Alfa|Alfa|0|6.000000|", cycle.ExportFile("ASO")[1]);
                Assert.Contains("351|1|1|Alfa|5.0000|6.0000|0.00|0.00|0.00|0.00|0.00|0.00||0.00||||||", cycle.ExportFile("RPS"));
            }
        }

        /// <summary>
        /// Prices are given as doubles because attribute arguments cannot be decimal, and each is
        /// cast back before comparing.
        /// </summary>
        [Theory]
        [InlineData("Ceny sprzedaży i zakupu (domyślny)", 20.50, true)]
        [InlineData("Ceny zakupu", 0, false)]
        [InlineData("Ceny zakupu w cenie sprzedaży", 15.00, true)]
        [InlineData("Bez cen", 0, false)]
        public void PriceSettingGivesTheSalesOrPurchasePriceOrNone(string priceRange, double cena, bool zCenami)
        {
            JallelixConf.Configuration.PriceRange = priceRange;
            // An empty exception list keeps every producer on PriceRange.
            JallelixConf.Configuration.ExceptionManufacturer = "";
            var resolver = new PriceSettingsResolver();

            // ResolveValue takes the producer, the sales price and the purchase price: the default
            // mode returns the sales price 20.50, the purchase-in-sales mode returns the purchase
            // price 15.00, and the other two return 0 and also export no prices.
            Assert.Equal((decimal)cena, resolver.ResolveValue("Alfa", 20.50M, 15.00M));
            Assert.Equal(zCenami, resolver.ShouldExportPrices("Alfa"));
        }

        [Fact]
        public void ExceptionManufacturerTakesTheSecondPriceSetting()
        {
            JallelixConf.Configuration.PriceRange = "Ceny sprzedaży i zakupu (domyślny)";
            JallelixConf.Configuration.PriceRange2 = "Bez cen";
            // BETA, second in the comma-separated list, takes PriceRange2 and gets 0, while Alfa
            // keeps the default sales price 20.50.
            JallelixConf.Configuration.ExceptionManufacturer = "Gamma, BETA";
            var resolver = new PriceSettingsResolver();

            Assert.Equal(0, resolver.ResolveValue("BETA", 9.00M, 6.00M));
            Assert.Equal(20.50M, resolver.ResolveValue("Alfa", 20.50M, 15.00M));
        }
    }
}
