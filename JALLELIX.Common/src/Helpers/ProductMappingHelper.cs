/*
 * Keeps a SQL Server table that maps producer codes and articles to classification values. It
 * creates or upgrades the table, upserts rows read from CSV, TXT or XLSX files in the configured
 * import folder, logs active mappings whose article does not exist, and then drops and recreates a
 * view that pivots active mappings into one row per producer code and article. The file readers
 * turn each file into rows of strings, ConvertRows treats the first row as headers and builds
 * typed rows, and ImportRows writes them with one statement per row. Imported files move to an
 * imported subfolder, while files that fail or yield no rows stay in place and are read again on
 * the next run. The static LoggedMissingProducts set lasts for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace JALLELIX.Common.Helpers
{
    public static class ProductMappingHelper
    {
        public const string TableName = "dbo.JALLELIX_Produkt_Mapowanie";
        public const string ViewName = "dbo.vJALLELIX_Artykul_Klasyfikacja";
        /// <summary>
        /// Holds case-insensitive producer|article|group keys that LogMissingMappedProducts has
        /// already reported; because it is static, repeats are suppressed across calls for the life
        /// of the process.
        /// </summary>
        private static readonly HashSet<string> LoggedMissingProducts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Runs the schema script, then the folder import and the missing-article log, then the
        /// view rebuild. The filtered unique index allows one active row per producer, article and
        /// group, so each MAX in the view reads a single value.
        /// </summary>
        public static void EnsureSchema()
        {
            // Idempotent script: every step checks existence first, so it can run on each start
            // against a new or an older table. The UPDATEs go through EXEC so the batch compiles
            // while an older table still lacks Kod_Producenta.
            SqlHelper.Instance.ExecuteSql(@"
IF OBJECT_ID(N'dbo.JALLELIX_Produkt_Mapowanie', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.JALLELIX_Produkt_Mapowanie
    (
        Id INT IDENTITY(1,1) NOT NULL CONSTRAINT PK_JALLELIX_Produkt_Mapowanie PRIMARY KEY,
        Kod_Producenta NVARCHAR(50) NOT NULL,
        Id_Artykulu INT NOT NULL,
        Kod_Grupy NVARCHAR(50) NOT NULL,
        Wartosc NVARCHAR(100) NOT NULL,
        CzyAktywne BIT NOT NULL CONSTRAINT DF_JALLELIX_Produkt_Mapowanie_CzyAktywne DEFAULT (1),
        DataDodania DATETIME NOT NULL CONSTRAINT DF_JALLELIX_Produkt_Mapowanie_DataDodania DEFAULT (GETDATE()),
        Uwagi NVARCHAR(500) NULL
    )
END

IF COL_LENGTH(N'dbo.JALLELIX_Produkt_Mapowanie', N'Kod_Producenta') IS NULL
BEGIN
    ALTER TABLE dbo.JALLELIX_Produkt_Mapowanie ADD Kod_Producenta NVARCHAR(50) NULL
    EXEC(N'UPDATE dbo.JALLELIX_Produkt_Mapowanie SET Kod_Producenta = N'''' WHERE Kod_Producenta IS NULL')
    ALTER TABLE dbo.JALLELIX_Produkt_Mapowanie ALTER COLUMN Kod_Producenta NVARCHAR(50) NOT NULL
END
ELSE
BEGIN
    EXEC(N'UPDATE dbo.JALLELIX_Produkt_Mapowanie SET Kod_Producenta = N'''' WHERE Kod_Producenta IS NULL')
    ALTER TABLE dbo.JALLELIX_Produkt_Mapowanie ALTER COLUMN Kod_Producenta NVARCHAR(50) NOT NULL
END

IF COL_LENGTH(N'dbo.JALLELIX_Produkt_Mapowanie', N'CzyAktywne') IS NULL
    ALTER TABLE dbo.JALLELIX_Produkt_Mapowanie ADD CzyAktywne BIT NOT NULL CONSTRAINT DF_JALLELIX_Produkt_Mapowanie_CzyAktywne DEFAULT (1)

IF COL_LENGTH(N'dbo.JALLELIX_Produkt_Mapowanie', N'DataDodania') IS NULL
    ALTER TABLE dbo.JALLELIX_Produkt_Mapowanie ADD DataDodania DATETIME NOT NULL CONSTRAINT DF_JALLELIX_Produkt_Mapowanie_DataDodania DEFAULT (GETDATE())

IF COL_LENGTH(N'dbo.JALLELIX_Produkt_Mapowanie', N'Uwagi') IS NULL
    ALTER TABLE dbo.JALLELIX_Produkt_Mapowanie ADD Uwagi NVARCHAR(500) NULL

IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_JALLELIX_Produkt_Mapowanie_Artykul_Grupa' AND object_id = OBJECT_ID(N'dbo.JALLELIX_Produkt_Mapowanie'))
    CREATE INDEX IX_JALLELIX_Produkt_Mapowanie_Artykul_Grupa ON dbo.JALLELIX_Produkt_Mapowanie(Kod_Producenta, Id_Artykulu, Kod_Grupy, CzyAktywne)

IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'UX_JALLELIX_Produkt_Mapowanie_Aktywne' AND object_id = OBJECT_ID(N'dbo.JALLELIX_Produkt_Mapowanie'))
    CREATE UNIQUE INDEX UX_JALLELIX_Produkt_Mapowanie_Aktywne
    ON dbo.JALLELIX_Produkt_Mapowanie(Kod_Producenta, Id_Artykulu, Kod_Grupy)
    WHERE CzyAktywne = 1
");

            // Import comes after the script so the table and its Kod_Producenta column exist
            // before any rows are upserted.
            ImportMappingsFromConfiguredFolder();
            LogMissingMappedProducts();

            // The view is dropped first because CREATE VIEW fails when the view already exists.
            SqlHelper.Instance.ExecuteSql(@"
IF OBJECT_ID(N'dbo.vJALLELIX_Artykul_Klasyfikacja', N'V') IS NOT NULL
    DROP VIEW dbo.vJALLELIX_Artykul_Klasyfikacja
");

            // CREATE VIEW must be the only statement in its batch, so it runs through EXEC, and
            // the doubled quotes are the escaped group-code literals. Each group code becomes one
            // column, and a group with no active row yields NULL.
            SqlHelper.Instance.ExecuteSql(@"
EXEC(N'
CREATE VIEW dbo.vJALLELIX_Artykul_Klasyfikacja
AS
SELECT
    m.Kod_Producenta,
    m.Id_Artykulu,
    MAX(CASE WHEN m.Kod_Grupy = ''PRODUCENT'' THEN m.Wartosc END) AS Producent,
    MAX(CASE WHEN m.Kod_Grupy = ''SEGMENT'' THEN m.Wartosc END) AS Segment,
    MAX(CASE WHEN m.Kod_Grupy = ''AKCJA'' THEN m.Wartosc END) AS Akcja,
    MAX(CASE WHEN m.Kod_Grupy = ''TYP_EKSPORTU'' THEN m.Wartosc END) AS TypEksportu,
    MAX(CASE WHEN m.Kod_Grupy = ''GRUPA_RAPORTOWA'' THEN m.Wartosc END) AS GrupaRaportowa
FROM dbo.JALLELIX_Produkt_Mapowanie m
WHERE m.CzyAktywne = 1
GROUP BY
    m.Kod_Producenta,
    m.Id_Artykulu
')
");
        }

        /// <summary>
        /// Imports each matching file at the top level of the configured folder; GetFiles does not
        /// list subfolders, so files already moved to imported are not read again.
        /// </summary>
        public static void ImportMappingsFromConfiguredFolder()
        {
            string folderImport = JallelixConf.Configuration.FolderImport;
            // A folder that is unset or missing means there is nothing to import; it is not
            // treated as an error.
            if (String.IsNullOrWhiteSpace(folderImport) || !Directory.Exists(folderImport))
            {
                return;
            }

            foreach (string filePath in Directory.GetFiles(folderImport))
            {
                string extension = Path.GetExtension(filePath).ToLowerInvariant();
                // The extension is compared in lower case, so .CSV also matches; .xls passes this
                // filter only to be rejected by ReadMappingRows with NotSupportedException.
                if (extension != ".csv" && extension != ".txt" && extension != ".xlsx" && extension != ".xls")
                {
                    continue;
                }

                try
                {
                    List<ProductMappingRow> rows = ReadMappingRows(filePath);
                    // Files that yield no rows, such as one without the four required headers, are
                    // skipped without a log entry and left in place.
                    if (rows.Count == 0)
                    {
                        continue;
                    }

                    ImportRows(rows);
                    // The file moves only after all of its rows are written. If a step throws, the
                    // file stays and is read again next run, and the upsert then updates its rows
                    // instead of duplicating them.
                    MoveImportedFile(filePath);
                    JallelixLogger.Info("Zaimportowano mapowanie produktow z pliku " + filePath + ": " + rows.Count + " pozycji.");
                }
                catch (NotSupportedException ex)
                {
                    // An unsupported format is logged at info level and the file stays in the
                    // folder, so it is reported again on every run.
                    JallelixLogger.Info("Pominieto import mapowania produktow z pliku " + filePath + ": " + ex.Message);
                }
                catch (Exception ex)
                {
                    // Any other failure is logged together with its exception, and the loop goes
                    // on to the next file.
                    JallelixLogger.Error("Nie udalo sie zaimportowac mapowania produktow z pliku " + filePath + ".", ex);
                }
            }
        }

        /// <summary>
        /// Finds active mappings whose Id_Artykulu has no row in dbo.ARTYKUL; the LEFT JOIN
        /// combined with the IS NULL filter keeps only the unmatched ones.
        /// </summary>
        public static void LogMissingMappedProducts()
        {
            System.Data.DataSet ds = SqlHelper.Instance.GetDataSet(@"
SELECT
    m.Kod_Producenta,
    m.Id_Artykulu,
    m.Kod_Grupy,
    m.Wartosc
FROM dbo.JALLELIX_Produkt_Mapowanie m
LEFT JOIN dbo.ARTYKUL a ON a.id_artykulu = m.Id_Artykulu
WHERE m.CzyAktywne = 1
  AND a.id_artykulu IS NULL
ORDER BY
    m.Kod_Producenta,
    m.Id_Artykulu,
    m.Kod_Grupy");

            if (ds.Tables.Count == 0)
            {
                return;
            }

            foreach (System.Data.DataRow row in ds.Tables[0].Rows)
            {
                string key = Convert.ToString(row["Kod_Producenta"]) + "|" +
                             Convert.ToString(row["Id_Artykulu"]) + "|" +
                             Convert.ToString(row["Kod_Grupy"]);
                // HashSet.Add returns false for a key that was already logged, so each combination
                // such as P1|42|SEGMENT is reported once per process even when EnsureSchema runs
                // again.
                if (!LoggedMissingProducts.Add(key))
                {
                    continue;
                }

                JallelixLogger.Info("Mapowanie produktow wskazuje nieistniejacy asortyment: Kod_Producenta=" +
                               Convert.ToString(row["Kod_Producenta"]) + ", Id_Artykulu=" +
                               Convert.ToString(row["Id_Artykulu"]) + ", Kod_Grupy=" +
                               Convert.ToString(row["Kod_Grupy"]) + ", Wartosc=" +
                               Convert.ToString(row["Wartosc"]) + ".");
            }
        }

        /// <summary>
        /// Chooses a reader by the lower-cased extension; anything other than csv, txt or xlsx
        /// throws NotSupportedException, which the import loop logs and skips.
        /// </summary>
        private static List<ProductMappingRow> ReadMappingRows(string filePath)
        {
            string extension = Path.GetExtension(filePath).ToLowerInvariant();
            if (extension == ".csv" || extension == ".txt")
            {
                return ReadCsvMappingRows(filePath);
            }
            if (extension == ".xlsx")
            {
                return ReadXlsxMappingRows(filePath);
            }

            throw new NotSupportedException("format XLS nie jest obslugiwany, uzyj CSV albo XLSX.");
        }

        private static List<ProductMappingRow> ReadCsvMappingRows(string filePath)
        {
            // The whole file is read at once; blank lines are dropped, so they never become the
            // header row or a data row.
            string[] lines = File.ReadAllLines(filePath, Encoding.Default);
            List<List<string>> rows = new List<List<string>>();
            char separator = '\0';
            foreach (string line in lines)
            {
                if (String.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                // The separator is detected on the header line and kept for the data lines.
                if (separator == '\0') separator = DetectSeparator(line);
                // Each line is parsed on its own, so a quoted field cannot span lines.
                rows.Add(ParseCsvLine(line, separator));
            }

            return ConvertRows(rows);
        }

        /// <summary>
        /// Picks the most frequent of tab, semicolon and comma; ties go to tab, then to semicolon.
        /// Example: Kod_Producenta;Id_Artykulu;Kod_Grupy;Wartosc has 3 semicolons and no commas or
        /// tabs, giving ';', while a line with none of the three gives tab.
        /// </summary>
        private static char DetectSeparator(string line)
        {
            int semicolonCount = CountChar(line, ';');
            int commaCount = CountChar(line, ',');
            int tabCount = CountChar(line, '\t');
            if (tabCount >= semicolonCount && tabCount >= commaCount)
            {
                return '\t';
            }
            return semicolonCount >= commaCount ? ';' : ',';
        }

        private static int CountChar(string text, char character)
        {
            int count = 0;
            foreach (char ch in text)
            {
                if (ch == character)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Splits one line on the separator and honours double quotes: a quote toggles quoted mode
        /// and is not kept, and a doubled quote inside quotes yields one literal quote. Example
        /// with ';': "x;y";"a""b";c gives the fields x;y then a"b then c.
        /// </summary>
        private static List<string> ParseCsvLine(string line, char separator)
        {
            List<string> result = new List<string>();
            StringBuilder current = new StringBuilder();
            bool inQuotes = false;

            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '"')
                {
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        current.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                    }
                    continue;
                }

                if (ch == separator && !inQuotes)
                {
                    result.Add(current.ToString());
                    // Setting Length to 0 clears the builder for the next field.
                    current.Length = 0;
                    continue;
                }

                current.Append(ch);
            }

            // The last field is always added, so a trailing separator yields a final empty field
            // and a;;b gives three fields.
            result.Add(current.ToString());
            return result;
        }

        /// <summary>
        /// Only the first worksheet part is read; an XLSX file without it yields no rows and is
        /// left in place.
        /// </summary>
        private static List<ProductMappingRow> ReadXlsxMappingRows(string filePath)
        {
            using (ZipArchive archive = ZipFile.OpenRead(filePath))
            {
                List<string> sharedStrings = ReadSharedStrings(archive);
                ZipArchiveEntry sheetEntry = archive.GetEntry("xl/worksheets/sheet1.xml");
                if (sheetEntry == null)
                {
                    return new List<ProductMappingRow>();
                }

                List<List<string>> rows = new List<List<string>>();
                XmlDocument document = LoadXml(sheetEntry);
                XmlNamespaceManager ns = CreateSpreadsheetNamespaceManager(document);
                XmlNodeList rowNodes = document.SelectNodes("//x:sheetData/x:row", ns);
                foreach (XmlNode rowNode in rowNodes)
                {
                    List<string> row = new List<string>();
                    XmlNodeList cellNodes = rowNode.SelectNodes("x:c", ns);
                    foreach (XmlNode cellNode in cellNodes)
                    {
                        int columnIndex = GetColumnIndex(GetAttribute(cellNode, "r"));
                        // XLSX stores cells sparsely, so empty strings pad the row up to the
                        // cell's column index to keep each value under its header. Example: cells
                        // A1 and C1 give A's value, an empty string, then C's value. A cell with
                        // no r attribute maps to index 0 and is simply appended.
                        while (row.Count < columnIndex)
                        {
                            row.Add(String.Empty);
                        }

                        row.Add(ReadCellValue(cellNode, sharedStrings, ns));
                    }
                    // The first row element becomes the header row in ConvertRows, whatever its
                    // row number.
                    rows.Add(row);
                }

                return ConvertRows(rows);
            }
        }

        private static XmlDocument LoadXml(ZipArchiveEntry entry)
        {
            XmlDocument document = new XmlDocument();
            // A null resolver stops the parser from loading external DTDs or entities that the
            // document references.
            document.XmlResolver = null;
            using (Stream stream = entry.Open())
            {
                document.Load(stream);
            }
            return document;
        }

        private static XmlNamespaceManager CreateSpreadsheetNamespaceManager(XmlDocument document)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("x", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            return ns;
        }

        /// <summary>
        /// Shared strings are kept in document order, so a cell of type s holding n maps to the
        /// n-th si element; InnerText joins all the text runs of a rich-text entry.
        /// </summary>
        private static List<string> ReadSharedStrings(ZipArchive archive)
        {
            List<string> values = new List<string>();
            ZipArchiveEntry entry = archive.GetEntry("xl/sharedStrings.xml");
            if (entry == null)
            {
                return values;
            }

            XmlDocument document = LoadXml(entry);
            XmlNamespaceManager ns = CreateSpreadsheetNamespaceManager(document);
            XmlNodeList nodes = document.SelectNodes("//x:si", ns);
            foreach (XmlNode node in nodes)
            {
                values.Add(node.InnerText);
            }

            return values;
        }

        private static string ReadCellValue(XmlNode cellNode, List<string> sharedStrings, XmlNamespaceManager ns)
        {
            string type = GetAttribute(cellNode, "t");
            // Inline strings keep their text under is, and all other cells keep it under v.
            XmlNode valueNode = cellNode.SelectSingleNode(type == "inlineStr" ? "x:is" : "x:v", ns);
            if (valueNode == null)
            {
                return String.Empty;
            }

            string rawValue = valueNode.InnerText;
            int sharedStringIndex;
            // Only type s is an index into the shared strings. An index that fails to parse or is
            // out of range falls back to the raw text, and so do numbers, booleans and formula
            // strings.
            if (type == "s" && Int32.TryParse(rawValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out sharedStringIndex) &&
                sharedStringIndex >= 0 && sharedStringIndex < sharedStrings.Count)
            {
                return sharedStrings[sharedStringIndex];
            }

            return rawValue;
        }

        private static string GetAttribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
            return attribute == null ? String.Empty : attribute.Value;
        }

        /// <summary>
        /// Converts the letter prefix of a cell reference to a zero-based column by reading the
        /// letters as base 26 with A=1. Example: AB12 gives 1*26+2=28, returned as 27; C5 gives 2;
        /// an empty reference gives 0 through Math.Max.
        /// </summary>
        private static int GetColumnIndex(string cellRef)
        {
            int columnNumber = 0;
            foreach (char ch in cellRef)
            {
                if (!Char.IsLetter(ch))
                {
                    break;
                }

                columnNumber = columnNumber * 26 + (Char.ToUpperInvariant(ch) - 'A' + 1);
            }

            return Math.Max(columnNumber - 1, 0);
        }

        /// <summary>
        /// The first row is the header, and without all four required columns the whole file yields
        /// no rows. Later rows that fail ConvertRow are dropped without being logged.
        /// </summary>
        private static List<ProductMappingRow> ConvertRows(List<List<string>> rows)
        {
            List<ProductMappingRow> result = new List<ProductMappingRow>();
            if (rows.Count == 0)
            {
                return result;
            }

            Dictionary<string, int> columns = BuildColumnMap(rows[0]);
            if (!HasRequiredColumns(columns))
            {
                return result;
            }

            for (int i = 1; i < rows.Count; i++)
            {
                ProductMappingRow row = ConvertRow(rows[i], columns);
                if (row != null)
                {
                    result.Add(row);
                }
            }

            return result;
        }

        private static Dictionary<string, int> BuildColumnMap(List<string> headers)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < headers.Count; i++)
            {
                // Headers are trimmed, spaces become underscores and lookups ignore case, so "kod
                // producenta" matches Kod_Producenta; for a repeated header the first column wins.
                string name = NormalizeHeader(headers[i]);
                if (!map.ContainsKey(name))
                {
                    map.Add(name, i);
                }
            }
            return map;
        }

        private static bool HasRequiredColumns(Dictionary<string, int> columns)
        {
            return columns.ContainsKey("Kod_Producenta") &&
                   columns.ContainsKey("Id_Artykulu") &&
                   columns.ContainsKey("Kod_Grupy") &&
                   columns.ContainsKey("Wartosc");
        }

        private static ProductMappingRow ConvertRow(List<string> values, Dictionary<string, int> columns)
        {
            string kodProducenta = GetValue(values, columns, "Kod_Producenta").Trim();
            string kodGrupy = GetValue(values, columns, "Kod_Grupy").Trim();
            string wartosc = GetValue(values, columns, "Wartosc").Trim();
            string idArtykuluText = GetValue(values, columns, "Id_Artykulu").Trim();

            int idArtykulu;
            // A row is rejected when the producer code, group code or value is blank, or when the
            // article ID is not an Int32, for example 12a or a number beyond Int32.
            if (String.IsNullOrWhiteSpace(kodProducenta) ||
                String.IsNullOrWhiteSpace(kodGrupy) ||
                String.IsNullOrWhiteSpace(wartosc) ||
                !Int32.TryParse(idArtykuluText, NumberStyles.Integer, CultureInfo.InvariantCulture, out idArtykulu))
            {
                return null;
            }

            // A missing or blank CzyAktywne means active; Uwagi is trimmed, and ImportRows stores
            // it as NULL when empty.
            return new ProductMappingRow
            {
                KodProducenta = kodProducenta,
                IdArtykulu = idArtykulu,
                KodGrupy = kodGrupy,
                Wartosc = wartosc,
                CzyAktywne = ParseBoolean(GetValue(values, columns, "CzyAktywne"), true),
                Uwagi = GetValue(values, columns, "Uwagi").Trim()
            };
        }

        private static string NormalizeHeader(string header)
        {
            return (header ?? String.Empty).Trim().Replace(" ", "_");
        }

        /// <summary>
        /// Returns empty text when the column is absent or the row is shorter than its index, as
        /// happens with trailing empty cells.
        /// </summary>
        private static string GetValue(List<string> values, Dictionary<string, int> columns, string columnName)
        {
            int index;
            if (!columns.TryGetValue(columnName, out index) || index < 0 || index >= values.Count)
            {
                return String.Empty;
            }
            return values[index] ?? String.Empty;
        }

        private static bool ParseBoolean(string text, bool defaultValue)
        {
            if (String.IsNullOrWhiteSpace(text))
            {
                return defaultValue;
            }

            string value = text.Trim().ToLowerInvariant();
            // Only 1, true, tak or yes, in any case, mean true; any other non-blank text, such as
            // 0, no or nie, means false.
            return value == "1" || value == "true" || value == "tak" || value == "yes";
        }

        private static void ImportRows(List<ProductMappingRow> rows)
        {
            foreach (ProductMappingRow row in rows)
            {
                // Empty Uwagi is sent as DBNull, so the column holds NULL instead of empty text.
                SqlHelper.Instance.ExecuteSql(
@"
UPDATE dbo.JALLELIX_Produkt_Mapowanie
SET
    Wartosc = @Wartosc,
    CzyAktywne = @CzyAktywne,
    Uwagi = @Uwagi
WHERE
    Kod_Producenta = @Kod_Producenta
    AND Id_Artykulu = @Id_Artykulu
    AND Kod_Grupy = @Kod_Grupy

IF @@ROWCOUNT = 0
BEGIN
    INSERT INTO dbo.JALLELIX_Produkt_Mapowanie
    (
        Kod_Producenta,
        Id_Artykulu,
        Kod_Grupy,
        Wartosc,
        CzyAktywne,
        Uwagi
    )
    VALUES
    (
        @Kod_Producenta,
        @Id_Artykulu,
        @Kod_Grupy,
        @Wartosc,
        @CzyAktywne,
        @Uwagi
    )
END",
                    new SqlParameter[]
                    {
                        new SqlParameter("@Kod_Producenta", row.KodProducenta),
                        new SqlParameter("@Id_Artykulu", row.IdArtykulu),
                        new SqlParameter("@Kod_Grupy", row.KodGrupy),
                        new SqlParameter("@Wartosc", row.Wartosc),
                        new SqlParameter("@CzyAktywne", row.CzyAktywne),
                        new SqlParameter("@Uwagi", string.IsNullOrEmpty(row.Uwagi) ? DBNull.Value : (object)row.Uwagi)
                    });
            }
        }

        /// <summary>
        /// Moves the file into an imported subfolder, creating it when needed, with a local
        /// yyyyMMddHHmmss stamp before the extension; for example, mapa.csv becomes
        /// imported/mapa_&lt;stamp&gt;.csv.
        /// </summary>
        private static void MoveImportedFile(string filePath)
        {
            string folder = Path.GetDirectoryName(filePath);
            // A path with no directory part leaves the file where it is.
            if (String.IsNullOrEmpty(folder))
            {
                return;
            }

            string importedFolder = Path.Combine(folder, "imported");
            Directory.CreateDirectory(importedFolder);

            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            string targetPath = Path.Combine(importedFolder, fileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + extension);
            File.Move(filePath, targetPath);
        }

        /// <summary>
        /// The typed form of one mapping line, built by ConvertRow and written by ImportRows.
        /// </summary>
        private class ProductMappingRow
        {
            public string KodProducenta { get; set; }
            public int IdArtykulu { get; set; }
            public string KodGrupy { get; set; }
            public string Wartosc { get; set; }
            public bool CzyAktywne { get; set; }
            public string Uwagi { get; set; }
        }
    }
}
