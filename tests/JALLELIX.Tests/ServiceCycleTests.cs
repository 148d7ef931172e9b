/*
 * Runs the service start once per test through ServiceCycle with import files written in the
 * pipe-separated format. Each test then checks the log, the .ERR files left in the import folder,
 * the database and the export files. One test reads a generic document file directly, without a
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using JALLELIX.Connector.FileService;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// What one run of the service start does with the files of several orders and inquiries, and
    /// with the switches the setup wizard writes.
    /// </summary>
    public class ServiceCycleTests
    {
        /// <summary>
        /// Title lines of the inquiry files: each file holds this header title, a header row, the
        /// items title and the item rows.
        /// </summary>
        private const string NaglowekAsk = "ID_ASK|DATA_OD|DATA_DO";
        private const string PozycjeAsk = "ID_ASK|ID_MAG|ID_ASO|ID_KAT_ASO|ZRODLO_CEL|NAZWA";

        private static int Ile(string tekst, string szukany)
        {
            // Regex.Escape makes dots and other signs in a message match literally, so the count
            // is of exact occurrences.
            return Regex.Matches(tekst, Regex.Escape(szukany)).Count;
        }

        [Fact]
        public void InquiryWhoseWriteIsRolledBackIsRefusedAndNotAnswered()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.AddImportFile("ASK_1.TXT", NaglowekAsk, "ASK-SC-1|2025-03-01|2025-03-31", PozycjeAsk, "ASK-SC-1|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");
                cycle.AddImportFile("ASK_2.TXT", NaglowekAsk, "ASK-SC-2|2025-04-01|2025-04-30", PozycjeAsk, "ASK-SC-2|MAG|A-100|FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                // ASK_2.TXT is marked by an .ERR file beside it and its header is absent from the
                // database, while ASK_1 is still answered.
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ASK_2.ERR")));
                Assert.Contains("Wycofano import pliku ASK.txt IdAsk ASK-SC-2.", cycle.Log);
                Assert.Equal(0, StandIn.Read("select * from JALLELIX_ASK_Header where ID_ASK = 'ASK-SC-2'").Rows.Count);
                // Index 1 skips the title line of the RPK file, and the row ends with an empty
                // last field.
                Assert.Equal("ASK-SC-1|2025-03-01|2025-03-31|", cycle.ExportFile("RPK")[1]);
            }
        }

        [Fact]
        public void InquiryWithoutIdOrWithoutWarehouseAndArticleIsRefusedWithItsReasons()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.AddImportFile("ASK_1.TXT", NaglowekAsk, "|2025-03-01|2025-03-31", PozycjeAsk, "|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");
                cycle.AddImportFile("ASK_2.TXT", NaglowekAsk, "ASK-SC-5|2025-03-01|2025-03-31", PozycjeAsk, "ASK-SC-5|||FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                Assert.Contains("Brak ID_ASK w pliku ASK", cycle.Log);
                // The warehouse id is empty in the second file, which leaves two spaces after the
                // colon.
                Assert.Contains("Brak pola ID_ASO w pozycji o id magazynu:  dla zapytania: ASK-SC-5", cycle.Log);
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ASK_2.ERR")));
            }
        }

        [Fact]
        public void RefusedFileLogsOnlyItsOwnReasons()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.AddImportFile("ZAM_1.zam", Format40Tests.NaglowekZam, Format40Tests.Zamowienie("MAG", "ZK/SC/1"), Format40Tests.PozycjeZam, "1|999|5900000000999|Artykuł nieznany|1|1|1.00|1.23|0");
                cycle.AddImportFile("ZAM_2.zam", Format40Tests.NaglowekZam, Format40Tests.Zamowienie("MAG", "ZK/SC/2"), Format40Tests.PozycjeZam, "1|1|5900000000017|Farba biała 1 l|1|99|20.50|25.22|0");
                cycle.AddImportFile("ASK_1.TXT", NaglowekAsk, "ASK-SC-3|zła data|2025-03-31", PozycjeAsk, "ASK-SC-3|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");
                cycle.AddImportFile("ASK_2.TXT", NaglowekAsk, "ASK-SC-4|zła data|2025-03-31", PozycjeAsk, "ASK-SC-4|MAG|1|FARBY|SPRZEDAZ|Farba biała 1 l");

                cycle.Run();

                Assert.Equal(1, Ile(cycle.Log, "Nie znaleziono artykułu Artykuł nieznany id: 999."));
                Assert.Equal(1, Ile(cycle.Log, "Nie znaleziono jednostki o id 99"));
                // Both inquiry files carry the same bad date, so this reason appears twice. Each
                // order reason appears once, showing that no file logs another file's reasons.
                Assert.Equal(2, Ile(cycle.Log, "Error reading field, name: DATA_OD, value: zła data"));
                // Each of the four refused files gives one reason.
                Assert.Equal(4, cycle.Log.Split('\n').Count(l => l.StartsWith(" - ")));
            }
        }

        /// <summary>
        /// Plain types whose public field names match the file's column titles; Pozycja is given
        /// for both item type parameters.
        /// </summary>
        public class Dokument { public Naglowek Header; public List<Pozycja> Items; }
        public class Naglowek { public string NR_DOK; public string DATA_DOK; }
        public class Pozycja { public string NR_POZ; public string ILOSC; }

        [Fact]
        public void GenericDocumentFileIsReadIntoOneDocument()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "NR_DOK|DATA_DOK", "D/1|2025-03-05", "1|10", "2|4" });
            var file = new JallelixDocumentGeneric<Dokument, Naglowek, Pozycja, Pozycja>("Format_4_0", null, "DOK");
            file.ReadFromFile(path);
            File.Delete(path);

            Dokument dokument = Assert.IsType<Dokument>(Assert.Single(file.Data));
            // The two item rows have no title line of their own and still fill NR_POZ from their
            // first column, in file order.
            Assert.Equal("D/1|1|2", dokument.Header.NR_DOK + "|" + dokument.Items[0].NR_POZ + "|" + dokument.Items[1].NR_POZ);
        }

        [Fact]
        public void SwitchesOffImportNoOrdersAndExportNoFiles()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.AddImportFile("ZAM_1.zam", Format40Tests.NaglowekZam, Format40Tests.Zamowienie("MAG", "ZK/SC/3"), Format40Tests.PozycjeZam, "1|1|5900000000017|Farba biała 1 l|1|1|20.50|25.22|0");
                cycle.Set("IsAutomatOrdersImport", "false").Set("IsAutomatReportsExport", "false").Run();

                // With import off the order file stays in the import folder, and with export off
                // no file is written.
                Assert.True(File.Exists(Path.Combine(cycle.Import, "ZAM_1.zam")));
                Assert.Empty(Directory.GetFiles(cycle.Export));
            }
        }

        [Fact]
        public void WizardsFileKindsAreTheOnlyOnesWritten()
        {
            using (var cycle = new ServiceCycle("Format_4_0"))
            {
                cycle.Set("UseConfigurationWizardFileKinds", "true");
                // The wizard's file kinds are written as a list of string elements, and only ASO
                // is listed here.
                cycle.Conf.Add(new XElement("ConfigurationWizardFileKinds", new XElement("string", "ASO")));
                cycle.Run();

                Assert.Equal(new[] { "ASO_" + DateTime.Now.ToString("MMdd") + ".txt" }, Directory.GetFiles(cycle.Export).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void WizardsClientRangeExportsTheClientsOfTheSales()
        {
            using (var cycle = new ServiceCycle("Format_6_0"))
            {
                // The day count is computed at run time, so the range always reaches back to the
                // same fixed start day whatever today is.
                cycle.Set("ClientExportRangeType", "SelectedDate").Set("AutomatExportRange", "x poprzednich dni")
                    .Set("ReportExportNumDays", (DateTime.Today - new DateTime(2025, 3, 1)).Days.ToString()).Run();

                // The CUS file must hold this row for the client of the sales in that range.
                Assert.Contains("MAG|2|2|Dom i Ogród Nowak sp. z o.o.|Dom i Ogród Nowak||PL|Tarnów|33-100|Krakowska 12/3||9490002222|1|||małopolskie||||", cycle.ExportFile("CUS"));
            }
        }
    }
}
