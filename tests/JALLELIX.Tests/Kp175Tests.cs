/*
 * Runs the KP_1_7_5_NonStop plug-in through ServiceCycle. It covers the full export of store data,
 * articles, stock, unit conversions, documents, clients and dictionaries; the effect of the
 * client-range, price, competition and producer-unit options; and the import of order files. Cykl
 * sets a range from 2025-10-01 to today, so the October documents are always included. ExportFile
 * returns one export kind's lines with the header first, or null when none was written. Imported
 * orders are checked by where the file lands and by querying the saved rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The KP_1_7_5_NonStop plug-in's jobs, run by the service start on the stand-in; its sales and
    /// warehouse documents sit in store MAG in October 2025 (seed 45_kp175.sql).
    /// </summary>
    public class Kp175Tests
    {
        private const string Wersja = "KP_1_7_5_NonStop";
        /// <summary>
        /// Order header with a long field list, whose order Zamowienie follows value by value.
        /// </summary>
        private const string NaglowekZam = "LP_ZAM|ZRODLO_CEL|ID_MAG|NR_ZAM|NR_ZAM_KLT|DATA_ZAM|DATA_DOST|ILOSC_POZ|TYP_ZRODLA|ID_PRAC|NAZWISKO|IMIE|ID_KLT|NAZWA|MIASTO|ULICA|ID_CENNIK|TYP_ZAM|RODZ_DOK|SPOSOB_DOST|ADRES_DOST|FORMA_PLT|TERMIN_LT|RABAT_ZAM|WSK_PRM|ID_PRM_JALLELIX|NAZWA_PRM|UWAGI";
        private const string PozycjeZam = "NR_POZ|ID_ASO|EAN|NAZWA|ILOSC_SZT|ILOSC|ID_JED|ILOSC_NZ|CENA_NETTO|CENA_NETTO_RABAT|RABAT|UKRYJ_RABAT|WSK_GRATIS|WSK_PRM|ID_PRM_JALLELIX|ID_PRM_DYST|DATA_NZ";

        /// <summary>
        /// Store MAG, the export range from 2025-10-01 to today.
        /// </summary>
        private static ServiceCycle Cykl()
        {
            // Day count from 2025-10-01 to today, so that with x previous days the range begins on
            // that date.
            return new ServiceCycle(Wersja).Set("AutomatExportRange", "x poprzednich dni")
                .Set("ReportExportNumDays", (DateTime.Today - new DateTime(2025, 10, 1)).Days.ToString());
        }

        private static string Zamowienie(string numer, string idPrac)
        {
            // The employee id is a parameter so that a non-numeric value can be tried. LP_ZAM 1
            // and ILOSC_POZ 1 fit the single item each test passes.
            return "1|KP|MAG|" + numer + "|K-77|2025-10-20|2025-10-22|1|1|" + idPrac + "|Nowak|Anna|2|Dom i Ogród Nowak|Tarnów|Krakowska 12|CEN1|STD|ZK|kurier|Tarnów, Krakowska 12|przelew|14|0|0|0||Dostawa rano";
        }

        private static string Pozycja(string idAso, string nazwa, string ilosc)
        {
            // Both quantity fields get the same value, the unit id is 1, and the price is 20.50
            // with and without discount. The EAN is the same for every call, so only ID_ASO tells
            // the articles apart, and KP2 is saved as article 2.
            return "1|" + idAso + "|5900000000017|" + nazwa + "|" + ilosc + "|" + ilosc + "|1|0|20.50|20.50|0|0|0|0|||";
        }

        [Fact]
        public void ExportWritesEveryKindWithTheDocumentsOfTheCriterion()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("ClientExportRangeType", "OnlyInReport");
                Assert.Equal(0, cycle.Run());

                Assert.Equal(new[] { "MAG||UTF-8|5260001122|Hurtownia Testowa|Hurtownia Testowa||||||||" }, cycle.ExportFile("MAG").Skip(1));
                Assert.Equal(new[] { "MAG|1|||5900000000017||Farba biała 1 l|Farba biała|0.00|20.50|15.00|0|0.00|0.00|23.00|0|1||Alfa|||||||||0|0|40.00|0.00|1.00||0|",
                    "MAG|2|||5900000000024||Farba szara 5 l|Farba szara 5 l|0.00|89.99|70.00|0|0.00|0.00|23.00|0|1||Alfa|||||||||0|0|12.00|0.00|1.00||0|" }, cycle.ExportFile("ASO").Skip(1));
                Assert.Equal(new[] { "MAG|1|40.00|1||", "MAG|2|12.00|1||" }, cycle.ExportFile("SMG").Skip(1));
                // The only unit conversion: unit 3, which SLO lists as opak., for article 1 with
                // factor 6.
                Assert.Equal(new[] { "MAG|1|3||6.00000|" }, cycle.ExportFile("ASJ").Skip(1));
                string[] rps = cycle.ExportFile("RPS");
                // A receipt goes to the retail client "1"; a correction names the corrected document
                // and its line the original line with the values before; a store move goes to the
                // target store as a client; the Beta line is left out.
                Assert.Equal(new[] { "|FK|MAG|FV 451/10/2025|2025-10-06|2025-10-05||0.00|0.00|2||||", "451||1|||1|10.00|0.00|20.50|205.00|0.00|47.15|0.00|15.00|||20.50|0.00|",
                    "|PA|MAG|PA 451/10/2025|2025-10-08|2025-10-08||0.00|0.00|1||||", "453||2|||1|1.00|0.00|89.99|89.99|0.00|20.70|0.00|70.00|||89.99|0.00|",
                    "|KFA|MAG|FVK 451/10/2025|2025-10-15|2025-10-15||0.00|0.00|2|FV 451/10/2025||2025-10-06|", "451||1|||1|8.00|10.00|20.50|164.00|205.00|37.72|47.15|15.00|||20.50|0.00|",
                    "|MM|MAG|MM 451/10/2025|2025-10-20|2025-10-20||0.00|0.00|1000002||||", "455||1|||1|4.00|0.00|15.00|60.00|0.00|0.00|0.00|15.00|||20.50|0.00|" },
                    rps.Where((l, i) => i % 2 == 1));
                // Only the clients of the exported documents, then the retail client.
                Assert.Equal(new[] { "1", "2", "1" }, cycle.ExportFile("KLT").Skip(1).Select(l => l.Split('|')[1]));
                // KLT[2] is client 2. Its postal code is written without a hyphen (33100).
                Assert.Equal("MAG|2|2||Dom i Ogród Nowak sp. z o.o.|Dom i Ogród Nowak|||Tarnów|33100|Krakowska 12/3||9490002222|||||0.00||0||||||0.00|0.00|0.00|0.00|0||||||1|1|", cycle.ExportFile("KLT")[2]);
                // Payment methods, producers and units, each tagged with its dictionary name.
                Assert.Equal(new[] { "MAG|ID_FOR_PLT|gotówka|gotówka|", "MAG|ID_FOR_PLT|przelew|przelew|", "MAG|ID_FOR_PLT|0|0|", "MAG|ID_PROD|Nieokreślony|Nieokreślony|",
                    "MAG|ID_PROD|KPKON|KPKON|", "MAG|ID_JED|1|szt.|", "MAG|ID_JED|2|kg|", "MAG|ID_JED|3|opak.|" }, cycle.ExportFile("SLO").Skip(1));
            }
        }

        [Fact]
        public void AllClientsAddTheStoresAsClientsAfterAMillion()
        {
            using (var cycle = Cykl())
            {
                // The All range adds each store as a client numbered from 1000001. The same kind
                // of number appears as the client of the MM document in the full export.
                cycle.Set("ClientExportRangeType", "All").Run();

                string[] klt = cycle.ExportFile("KLT");
                Assert.Contains("MAG|1000001|1000001|0|Magazyn główny|Hurtownia MAG|||Kraków|30002|Składowa 1||5260001122|||||0.00||0||||||0.00|0.00|0.00|0.00|0||||||1|1|", klt);
                Assert.Contains(klt, l => l.StartsWith("MAG|1000002|1000002|0|Magazyn drugi|Hurtownia MAG2|||Tarnów|33101|"));
            }
        }

        [Fact]
        public void WithoutPricesSalesLinesLoseTheirValuesButStoreMovesKeepThem()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("PriceRange", "Bez cen").Run();

                string[] rps = cycle.ExportFile("RPS");
                Assert.Contains("451||1|||1|8.00|10.00|0.00|0.00|0.00|0.00|0.00|0.00|||0.00|0.00|", rps);
                Assert.Contains("455||1|||1|4.00|0.00|15.00|60.00|0.00|0.00|0.00|15.00|||20.50|0.00|", rps);
            }
        }

        [Fact]
        public void CompetitionProductsLeaveSalesAndStoreMovesInTheReport()
        {
            using (var cycle = Cykl())
            {
                cycle.Set("CanExportCompetitionProducts", "true").Set("CompetitionProductsFieldIdent", "Pole1").Run();

                string[] rps = cycle.ExportFile("RPS");
                Assert.Contains("453||2|||1|1.00|0.00|89.99|89.99|0.00|20.70|0.00|70.00|||89.99|0.00|", rps);
                Assert.Contains("455||1|||1|4.00|0.00|15.00|60.00|0.00|0.00|0.00|15.00|||20.50|0.00|", rps);
            }
        }

        [Fact]
        public void TheProducersUnitIsNoConversion()
        {
            using (var cycle = Cykl())
            {
                // Naming opak. as the producer's unit removes the only conversion, so no ASJ file
                // is written while ASO still is.
                cycle.Set("JM_PROD_NAME", "opak.").Run();

                Assert.Null(cycle.ExportFile("ASJ"));
                Assert.NotNull(cycle.ExportFile("ASO"));
            }
        }

        [Fact]
        public void OrderFileBecomesAnOrderAndABadOneIsRefused()
        {
            using (var cycle = Cykl())
            {
                // KP1 and KP2 name known articles 1 and 2, and KP3 names unknown article 999.
                // KP2's employee id PH7 is not numeric.
                cycle.AddImportFile("ZAM_KP1.zam", NaglowekZam, Zamowienie("ZK/KP/1", "7"), PozycjeZam, Pozycja("1", "Farba biała 1 l", "5"));
                cycle.AddImportFile("ZAM_KP2.zam", NaglowekZam, Zamowienie("ZK/KP/2", "PH7"), PozycjeZam, Pozycja("2", "Farba szara 5 l", "1"));
                cycle.AddImportFile("ZAM_KP3.zam", NaglowekZam, Zamowienie("ZK/KP/3", "7"), PozycjeZam, Pozycja("999", "Artykuł nieznany", "1"));

                cycle.Run();

                Assert.True(File.Exists(Path.Combine(cycle.Recv, "ZAM_KP1.zam")));
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_KP3.ERR")));
                Assert.Contains("Nie znaleziono artykułu Artykuł nieznany id: 999.", cycle.Log);
                // A non-numeric employee id leaves the order's default employee (1).
                DataTable zamowienia = StandIn.Read("select z.NR_ZAM_KLIENTA, z.ID_KONTRAHENTA, z.ID_MAGAZYNU, z.ID_PRACOWNIKA, z.INFORMACJE_DODATKOWE, z.UWAGI, p.ID_ARTYKULU, p.ZAMOWIONO, p.JEDNOSTKA from ZAMOWIENIE z join POZYCJA_ZAMOWIENIA p on p.ID_ZAMOWIENIA = z.ID_ZAMOWIENIA where z.NR_ZAM_KLIENTA like 'ZK/KP/%' order by z.NR_ZAM_KLIENTA");
                // Both orders go to client 2 and store id 1, with employee 7 for KP1 and 1 for
                // KP2. {7:0.##} prints quantity 5.
                Assert.Equal(new[] { "ZK/KP/1 2 1 7 Anna Nowak Dostawa rano 1 5 szt.", "ZK/KP/2 2 1 1 Anna Nowak Dostawa rano 2 1 szt." },
                    zamowienia.Rows.Cast<DataRow>().Select(r => string.Format("{0} {1} {2} {3} {4} {5} {6} {7:0.##} {8}", r.ItemArray)));
            }
        }
    }
}
