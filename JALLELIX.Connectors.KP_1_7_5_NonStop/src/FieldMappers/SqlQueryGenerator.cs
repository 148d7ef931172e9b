/*
 * Builds the SQL text for each export kind. Generate picks a generator by the kind string. Each
 * generator loads that kind's statement template from XmlQueryReader for the configured connector
 * version and fills its {0} slot with a WHERE-style filter built from JallelixConf.Configuration.
 * Configured text placed inside quotes goes through SqlText, while Separated product values and
 * mapped column names are inserted as they stand. ASJ and the report-based KLT ranges build IN
 * lists from rows already stored in the shared dictionary, so the ASO or RPS export must fill it
 * before those kinds are generated; the KLT path also runs one lookup query per RPS row through
 * SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct;
using JallelixConf = JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    /// <summary>
    /// Holds one kind string and, depending on the constructor used, either export settings or the
    /// shared dictionary. Which kinds can run depends on which of these was supplied.
    /// </summary>
    class SqlQueryGenerator
    {
        /// <summary>
        /// Compared by exact, case-sensitive string equality in Generate; any other value yields an
        /// empty query.
        /// </summary>
        String _fileKind;
        /// <summary>
        /// Set only by the two-argument settings constructor and null otherwise, so RPS and RPS2
        /// built through another constructor throw NullReferenceException when they read the dates.
        /// </summary>
        ExportSettingsType _exportSettings;
        /// <summary>
        /// Set only by the ref constructor. GenerateASJ calls ContainsKey on it and
        /// GenerateKLTWithRPS indexes it, so both throw NullReferenceException when it is null.
        /// </summary>
        private Dictionary<string, List<object>> _exportedData;

        /// <summary>
        /// Enough for ASO, the SLO kinds, KLT2, and KLT with the All or ByAttribute range, since
        /// those read only configuration.
        /// </summary>
        public SqlQueryGenerator(string fileKind) {
            _fileKind = fileKind;
        }

        /// <summary>
        /// The RPS and RPS2 generators read DateFrom and DateTo from these settings, so those kinds
        /// need this overload.
        /// </summary>
        public SqlQueryGenerator(ExportSettingsType exportSettings, string fileKind) {
            _exportSettings = exportSettings;
            _fileKind = fileKind;
        }

        /// <summary>
        /// ASJ and KLT with the OnlyInReport range read this dictionary. They expect it to already
        /// hold the rows exported for ASO, or for RPS.
        /// </summary>
        public SqlQueryGenerator(ref Dictionary<string, List<object>> exportedData, string fileKind) { 
            // The field holds the same dictionary object the caller passed, so rows the caller
            // adds to it before Generate is called are visible here. Assigning a new dictionary to
            // the caller's variable afterwards is not seen.
            _exportedData = exportedData;
            _fileKind = fileKind;
        }

        /// <summary>
        /// Returns string.Empty for an unknown kind, and the empty text is still traced.
        /// </summary>
        public string Generate() {
            string sql = string.Empty;

            // ASO is tested in its own if, outside the else-if chain. When the kind is ASO, none
            // of the later branches match, so sql keeps the ASO result.
            if (_fileKind == "ASO")
                sql = GenerateASO();

            // Each comparison is exact, so "rps" or "KLT " with a trailing space falls through to
            // the empty result.
            if (_fileKind == "ASJ")
                sql = GenerateASJ();
            else if (_fileKind == "RPS")
                sql = GenerateRPS();
            else if (_fileKind == "RPS2")
                sql = GenerateRPS2();
            else if (_fileKind == "KLT")
                sql = GenerateKLT();
            else if (_fileKind == "KLT2")
                sql = GenerateKLT2();
            else if (_fileKind == "SLO_ID_FOR_PLT")
                sql = GenerateSLO_ID_FOR_PLT();
            else if (_fileKind == "SLO_ID_JED")
                sql = GenerateSLO_ID_JED();
            else if (_fileKind == "SLO_ID_PROD")
                sql = GenerateSLO_ID_PROD();

            // Logs the full statement, including the inserted configuration values and id lists.
            JallelixLogger.Trace(_fileKind + " - SQL query:\r\n" + sql);
            return sql;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside '...' in the SQL; for example O'Neil
        /// becomes O''Neil. Null stays null, and string.Format renders a null argument as empty
        /// text, giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// This kind and the two SLO_ID generators below return their template as it is read, with
        /// no filter and no string.Format, so any braces in it are kept literally.
        /// </summary>
        private string GenerateSLO_ID_JED()
        {
            return (new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion)).GetSqlStmt("SLO_ID_JED");
        }

        private string GenerateSLO_ID_FOR_PLT()
        {
            return (new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion)).GetSqlStmt("SLO_ID_FOR_PLT");
        }

        private string GenerateSLO_ID_PROD()
        {
            return (new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion)).GetSqlStmt("SLO_ID_PROD");
        }

        /// <summary>
        /// Precondition: the dictionary from the ref constructor. A missing "ASO" key is not an
        /// error and yields an empty id list.
        /// </summary>
        private string GenerateASJ()
        {
            // The leading 0 inside the parentheses keeps the IN list valid when no ids are
            // appended. For ASO rows with ID_ASO 5 and 7 the first slot becomes "0,5,7", giving
            // j.id_artykulu in (0,5,7).
            var asjFilter = "j.id_artykulu in (0{0}) and j.skrot<>'{1}'";
            string idarts = string.Empty;
            // When the key is absent, idarts stays empty and the filter reads in (0), which
            // matches only an id of 0.
            if (_exportedData.ContainsKey("ASO"))
            {
                foreach (var item in _exportedData["ASO"])
                    idarts = idarts + "," + (item as ASO).ID_ASO;
            }
            // The inner Format builds the filter and the outer Format places it into the ASJ
            // template's {0}. Any other brace in the template must be doubled, or string.Format
            // throws FormatException.
            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("ASJ"), string.Format(asjFilter, idarts, SqlText(JallelixConf.Configuration.JM_PROD_NAME)));
        }

        /// <summary>
        /// The branch is chosen by ClientExportRangeType alone. The date-based ranges, like
        /// OnlyInReport, take their clients from exported RPS rows rather than querying dates here.
        /// </summary>
        private string GenerateKLT() {
            // All limits clients only by the f.Nazwa company name. ByAttribute adds the client
            // column from _clientFieldIdent with = or like; like adds no wildcards itself, so any
            // % must be in the configured value.
            if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.All)
                return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("KLT"),
                    string.Format("f.Nazwa='{0}'", SqlText(JallelixConf.Configuration.CompanyName)));
            else if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.OnlyInReport
                || JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.SelectedDate || JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.CurrentDate)
                return GenerateKLTWithRPS();

            else if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.ByAttribute)
                return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("KLT"),
                    string.Format("{0} {1} '{2}' and f.nazwa='{3}'",
                    this._clientFieldIdent,
                    JallelixConf.Configuration.MethodIdentClient == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentClients),
                    SqlText(JallelixConf.Configuration.CompanyName)));

            // Reached when the range type matches none of the four checks, so KLT then produces an
            // empty statement.
            return string.Empty;
        }


        /// <summary>
        /// Collects each customer from the exported sales (RPS headers), plus that customer's
        /// payer. The "RPS" key must exist in the dictionary, or the indexer throws
        /// KeyNotFoundException. Duplicate ids are left in the list, which does not change an IN
        /// result.
        /// </summary>
        private string GenerateKLTWithRPS() {
            // The leading 0 keeps the list valid when the RPS list is empty: no rows give
            // k.id_kontrahenta in (0).
            var ktrWhereFilter = "k.id_kontrahenta in (0{0})";
            string idkts = string.Empty;
            // The cast uses as, so an item that is not an RPS becomes null, and reading Header on
            // it throws NullReferenceException.
            foreach (var item in _exportedData["RPS"])
            {
                string idst = string.Empty;

                //HEADER
                idst = (item as RPS).Header.ID_KLT;
                // ID_KLT is appended as text without checks. For an RPS row with ID_KLT "12" whose
                // looked-up id is 40, the loop adds ",12,40", and the filter becomes in (0,12,40).
                idkts = idkts + "," + (item as RPS).Header.ID_KLT;

                // A failed or rejected lookup returns 0, which appends ",0" and repeats the
                // leading 0 without adding rows.
                idkts = idkts + "," + IdPlatnika(idst).ToString();
            }

            // One lookup query runs per RPS row before this single KLT statement is built, so a
            // long report means many round trips.
            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("KLT"),
                    string.Format(ktrWhereFilter, idkts));
        }


        /// <summary>
        /// Returns 0 for rejected input, an empty result, or any error, and callers do not tell
        /// these apart from a real value.
        /// </summary>
        private decimal IdPlatnika(string idst) {
            // Accepts only digits, commas and white space. Null or empty input skips this check
            // because of the short-circuit and runs the query with in (0).
            if (!string.IsNullOrEmpty(idst) && !idst.All(c => (c >= '0' && c <= '9') || c == ',' || char.IsWhiteSpace(c)))
                return default(decimal);

            // idst goes right after the literal 0 with no comma. For idst "12" the list is (012),
            // which SQL reads as the number 12; for "12,13" it is (012,13).
            string sql = string.Format("select ID_PLATNIKA,',' from KONTRAHENT where ID_KONTRAHENTA in (0{0})", idst);
            decimal id;
            id = default(decimal);
            // Any exception is caught. That includes a null scalar, whose ToString throws, and
            // text decimal.Parse cannot read under the current culture; all of them give 0.
            try
            {
                // decimal.Parse reads the scalar's text, so the query's first column must come
                // back as plain numeric text.
                id = decimal.Parse(SqlHelper.Instance.GetScalar(sql).ToString());
            }
            catch (Exception)
            {
                id = default(decimal);
            }

            return id;
        }

        /// <summary>
        /// Same range split as GenerateKLT, but with the KLT2 template and without a ByAttribute
        /// branch.
        /// </summary>
        private string GenerateKLT2() {
            if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.All)
                return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("KLT2"),
                    string.Format("f.Nazwa='{0}'", SqlText(JallelixConf.Configuration.CompanyName)));
            else if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.OnlyInReport
                || JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.SelectedDate || JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.CurrentDate)
                return GenerateKLT2WithRPS();

            // ByAttribute returns an empty string here.
            return string.Empty;
        }

        /// <summary>
        /// idkts is never filled, so every call produces the filter m.id_magazynu in (0) whatever
        /// rows are stored.
        /// </summary>
        private string GenerateKLT2WithRPS()
        {
            // The same leading-0 pattern as the other IN filters keeps the list valid when it has
            // no ids.
            var ktrWhereFilter = "m.id_magazynu in (0{0})";
            string idkts = string.Empty;

            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("KLT2"),
                    string.Format(ktrWhereFilter, idkts));
        }

        /// <summary>
        /// Four filter forms come from two choices: limited to StoreSymbol or all stores, and
        /// Separated IN list or a single = / like comparison. Dates go in as eight-digit yyyyMMdd
        /// text in quotes, and both bounds are inclusive.
        /// </summary>
        private string GenerateRPS() {
            string filter = string.Empty;

            // AllStoreExport true drops the m.symbol condition, so documents from every store of
            // the company qualify.
            if (!JallelixConf.Configuration.AllStoreExport)
            {
                // With Separated, the configured value is inserted without quoting. It must already
                // be a SQL list, such as 1,2,3 or 'a','b'.
                if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    filter = 
                    string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})",
                    SqlText(JallelixConf.Configuration.StoreSymbol),
                    SqlText(JallelixConf.Configuration.CompanyName),
                    _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.ValueIdentProducts);
                else
                    filter = 
                    string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'",
                    SqlText(JallelixConf.Configuration.StoreSymbol),
                    SqlText(JallelixConf.Configuration.CompanyName),
                     _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentProducts));
            }
            else
            {
                // The same two forms without the store condition; ValueIdentProducts is still
                // unquoted in the Separated form.
                if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    filter =
                    string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})",
                    SqlText(JallelixConf.Configuration.CompanyName),
                    _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.ValueIdentProducts);
                else
                    filter =
                    string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'",
                    SqlText(JallelixConf.Configuration.CompanyName),
                     _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentProducts));
            }

            // The filter fills {0} of the RPS template, which must supply the aliases dh, f, m and
            // whatever alias _productFieldIdent returns.
            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("RPS"), filter);
        }

        /// <summary>
        /// Same four forms as GenerateRPS, but the date column uses the dm alias and the template
        /// is read under "RPS2".
        /// </summary>
        private string GenerateRPS2()
        {
            string filter = string.Empty;

            if (!JallelixConf.Configuration.AllStoreExport)
            {
                if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    filter =
                    string.Format("m.symbol='{0}' and f.nazwa='{1}' and dm.DataWystawienia>='{2}' and dm.DataWystawienia<='{3}' and {4} in({5})",
                    SqlText(JallelixConf.Configuration.StoreSymbol),
                    SqlText(JallelixConf.Configuration.CompanyName),
                     _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.ValueIdentProducts);
                else
                    filter =
                    string.Format("m.symbol='{0}' and f.nazwa='{1}' and dm.DataWystawienia>='{2}' and dm.DataWystawienia<='{3}' and  {4} {5} '{6}'",
                    SqlText(JallelixConf.Configuration.StoreSymbol),
                    SqlText(JallelixConf.Configuration.CompanyName),
                 _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentProducts));
            }
            else
            {
                if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    filter =
                    string.Format("f.nazwa='{0}' and dm.DataWystawienia>='{1}' and dm.DataWystawienia<='{2}' and {3} in({4})",
                    SqlText(JallelixConf.Configuration.CompanyName),
                    _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.ValueIdentProducts);
                else
                    filter =
                    string.Format("f.nazwa='{0}' and dm.DataWystawienia>='{1}' and dm.DataWystawienia<='{2}' and  {3} {4} '{5}'",
                    SqlText(JallelixConf.Configuration.CompanyName),
                    _exportSettings.DateFrom.ToString("yyyyMMdd"),
                    _exportSettings.DateTo.ToString("yyyyMMdd"),
                    this._productFieldIdent,
                    JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentProducts));
            }

            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("RPS2"), filter);
        }

        /// <summary>
        /// Formats the SELLEBEX template with an empty filter, so its {0} becomes empty text.
        /// Generate has no branch that calls this or GenerateSMK.
        /// </summary>
        private string GenerateSELLEBEX()
        {
            string filter = string.Empty;


            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("SELLEBEX"), filter);
        }

        /// <summary>
        /// Same shape as GenerateSELLEBEX, for the SMK template.
        /// </summary>
        private string GenerateSMK()
        {
            string filter = string.Empty;
         
            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("SMK"), filter);
        }

        /// <summary>
        /// The same store and product split as GenerateRPS, with no date bounds. The company
        /// condition comes last in these filters.
        /// </summary>
        private string GenerateASO() {
            string filter = string.Empty;

            // In the store-limited form, for example, with symbol MAG1, Equal, column a.pole1,
            // value X and company F, the filter is m.symbol='MAG1' and a.pole1 = 'X' and
            // f.nazwa='F'.
            if (!JallelixConf.Configuration.AllStoreExport)
            {
                if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    filter = string.Format("m.symbol='{0}' and {1} in({2}) and f.nazwa='{3}'",
                        SqlText(JallelixConf.Configuration.StoreSymbol),
                    this._productFieldIdent,
                    JallelixConf.Configuration.ValueIdentProducts,
                    SqlText(JallelixConf.Configuration.CompanyName));
                else
                    filter = string.Format("m.symbol='{0}' and {1} {2} '{3}' and f.nazwa='{4}'",
                        SqlText(JallelixConf.Configuration.StoreSymbol),
                    this._productFieldIdent, JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentProducts), SqlText(JallelixConf.Configuration.CompanyName));
            }
            else
            {
                // With Separated and a value of 1,2,3, this gives a.pole1 in(1,2,3) and
                // f.nazwa='F', taking the inserted list as written.
                if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    filter = string.Format("{0} in({1}) and f.nazwa='{2}'",
                    this._productFieldIdent,
                    JallelixConf.Configuration.ValueIdentProducts, SqlText(JallelixConf.Configuration.CompanyName));
                else
                    filter = string.Format("{0} {1} '{2}' and f.nazwa='{3}'",
                    this._productFieldIdent, JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal ? "=" : "like",
                    SqlText(JallelixConf.Configuration.ValueIdentProducts), SqlText(JallelixConf.Configuration.CompanyName));
            }

            // The rows this statement returns are what GenerateASJ later expects to find under the
            // "ASO" key.
            return string.Format(new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("ASO"), filter);
        }

        /// <summary>
        /// Maps the configured product field label to a column under the a or ka alias, so the RPS,
        /// RPS2 and ASO templates must define those aliases.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                string fieldIdent = JallelixConf.Configuration.ProductFieldIdent;
                // The labels are compared exactly and are case-sensitive; "pole1" in lower case
                // would not match "Pole1".
                if (fieldIdent == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (fieldIdent == "Wyroznik")
                    return "a.wyroznik";
                else if (fieldIdent == "Producent")
                    return "a.producent";
                else if (fieldIdent == "Pole1")
                    return "a.pole1";
                else if (fieldIdent == "Pole2")
                    return "a.pole2";
                else if (fieldIdent == "Pole3")
                    return "a.pole3";
                else if (fieldIdent == "Pole4")
                    return "a.pole4";
                else if (fieldIdent == "Pole5")
                    return "a.pole5";
                else if (fieldIdent == "Pole6")
                    return "a.pole6";
                else if (fieldIdent == "Pole7")
                    return "a.pole7";
                else if (fieldIdent == "Pole8")
                    return "a.pole8";
                else if (fieldIdent == "Pole9")
                    return "a.pole9";
                else if (fieldIdent == "Pole10")
                    return "a.pole10";

                // An unlisted label is returned verbatim and inserted into the SQL as a column
                // expression, so a configured value such as a.symbol is used as given.
                return fieldIdent;
            }
        }

        /// <summary>
        /// The client counterpart of _productFieldIdent, mapping onto the k alias. Only the
        /// ByAttribute branch of GenerateKLT reads it.
        /// </summary>
        private string _clientFieldIdent {
            get
            {
                // Here "Nazwa" maps to k.Nazwa. The product mapping has no such entry and maps
                // "Nazwa kategorii" instead.
                string fieldIdent = JallelixConf.Configuration.ClientFieldIdent;
                if (fieldIdent == "Nazwa")
                    return "k.Nazwa";
                else if (fieldIdent == "Wyroznik")
                    return "k.wyroznik";
                else if (fieldIdent == "Producent")
                    return "k.producent";
                else if (fieldIdent == "Pole1")
                    return "k.pole1";
                else if (fieldIdent == "Pole2")
                    return "k.pole2";
                else if (fieldIdent == "Pole3")
                    return "k.pole3";
                else if (fieldIdent == "Pole4")
                    return "k.pole4";
                else if (fieldIdent == "Pole5")
                    return "k.pole5";
                else if (fieldIdent == "Pole6")
                    return "k.pole6";
                else if (fieldIdent == "Pole7")
                    return "k.pole7";
                else if (fieldIdent == "Pole8")
                    return "k.pole8";
                else if (fieldIdent == "Pole9")
                    return "k.pole9";
                else if (fieldIdent == "Pole10")
                    return "k.pole10";

                // Unlisted labels pass through as they stand, like the product mapping.
                return fieldIdent;
            }
        }

        /// <summary>
        /// Maps the configured competition field label to a column expression. The category labels
        /// point to ka and the multi-level category to katree, so the template must define
        /// those aliases. Unlisted labels pass through verbatim.
        /// </summary>
        private string _competitionProductsFieldIdent
        {
            get
            {
                // The labels are matched exactly. Each "Kategoria PoleN" label is a separate
                // string, distinct from the plain "PoleN" labels, which map to the a alias.
                string fieldIdent = JallelixConf.Configuration.CompetitionProductsFieldIdent;
                if (fieldIdent == "Nazwa")
                    return "a.Nazwa";
                else if (fieldIdent == "Indeks_katalogowy")
                    return "a.Indeks_katalogowy";
                else if (fieldIdent == "Indeks_handlowy")
                    return "a.Indeks_handlowy";
                else if (fieldIdent == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (fieldIdent == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (fieldIdent == "Wyroznik")
                    return "a.wyroznik";
                else if (fieldIdent == "Producent")
                    return "a.producent";
                else if (fieldIdent == "Pole1")
                    return "a.pole1";
                else if (fieldIdent == "Pole2")
                    return "a.pole2";
                else if (fieldIdent == "Pole3")
                    return "a.pole3";
                else if (fieldIdent == "Pole4")
                    return "a.pole4";
                else if (fieldIdent == "Pole5")
                    return "a.pole5";
                else if (fieldIdent == "Pole6")
                    return "a.pole6";
                else if (fieldIdent == "Pole7")
                    return "a.pole7";
                else if (fieldIdent == "Pole8")
                    return "a.pole8";
                else if (fieldIdent == "Pole9")
                    return "a.pole9";
                else if (fieldIdent == "Pole10")
                    return "a.pole10";
                else if (fieldIdent == "Kategoria Pole1")
                    return "ka.pole1";
                else if (fieldIdent == "Kategoria Pole2")
                    return "ka.pole2";
                else if (fieldIdent == "Kategoria Pole3")
                    return "ka.pole3";
                else if (fieldIdent == "Kategoria Pole4")
                    return "ka.pole4";
                else if (fieldIdent == "Kategoria Pole5")
                    return "ka.pole5";
                else if (fieldIdent == "Kategoria Pole6")
                    return "ka.pole6";
                else if (fieldIdent == "Kategoria Pole7")
                    return "ka.pole7";
                else if (fieldIdent == "Kategoria Pole8")
                    return "ka.pole8";
                else if (fieldIdent == "Kategoria Pole9")
                    return "ka.pole9";
                else if (fieldIdent == "Kategoria Pole10")
                    return "ka.pole10";

                // None of the generators shown here read this property.
                return fieldIdent;
            }
        }
        
    }
}
