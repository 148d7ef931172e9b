/*
 * Builds the SQL SELECT text for each export file kind of the connector. Generate picks a
 * generator from the kind string given at construction. Each generator builds a WHERE fragment
 * from the global configuration, and for some kinds from earlier exported records or the export
 * date range, then string.Format places it into the kind's statement template read through
 * XmlQueryReader. Three lookup properties turn the configured product, client and competition
 * field names into column expressions shared by the generators. ASL and the sales-based KLT ranges
 * read records already produced for ASO and RPS, so those kinds must be exported first and handed
 * in through the dictionary constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using JALLELIX.Common.Types;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;
using JallelixConfiguration = JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    /// <summary>
    /// One instance serves one file kind. Nothing is cached: every Generate call reads the
    /// configuration again and builds a new XmlQueryReader, so configuration changes between calls
    /// show up in the next query.
    /// </summary>
    internal class SqlQueryGenerator
    {
        /// <summary>
        /// Compared exactly and case-sensitively against the kind names in Generate. Any other
        /// value makes Generate return and log an empty string.
        /// </summary>
        private string _fileKind;

        /// <summary>
        /// Export date range read by the RPS, RPS2 and RPK generators. Only the second constructor
        /// sets it, so those kinds must be built with that constructor.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Records already exported, keyed by file kind: "ASO" holds ASO objects and "RPS" holds
        /// RPS objects. Read by ASL and by KLT in its sales-based ranges. Only the third
        /// constructor sets it.
        /// </summary>
        private Dictionary<string, List<object>> _exportedData;

        /// <summary>
        /// Enough for kinds that need neither the date range nor exported records: ASO, the three
        /// SLO kinds, and KLT with the All or ByAttribute range.
        /// </summary>
        public SqlQueryGenerator(string fileKind)
        {
            _fileKind = fileKind;
        }

        /// <summary>
        /// Use this for RPS, RPS2 and RPK, the generators that put DateFrom and DateTo into their
        /// WHERE fragment.
        /// </summary>
        public SqlQueryGenerator(ExportSettingsType exportSettings, string fileKind)
        {
            _exportSettings = exportSettings;
            this._fileKind = fileKind;
        }

        /// <summary>
        /// The ref only changes how the argument is passed. The field keeps a reference to the same
        /// dictionary object, so entries the caller adds later are seen, but assigning a new
        /// dictionary to the caller's variable afterwards is not.
        /// </summary>
        public SqlQueryGenerator(ref Dictionary<string, List<object>> exportedData, string fileKind)
        {
            this._exportedData = exportedData;
            this._fileKind = fileKind;
        }

        /// <summary>
        /// ASO and RPK are tested outside the else-if chain. The kinds are distinct strings, so at
        /// most one branch assigns selectStmt. A kind that matches no branch leaves the empty
        /// string.
        /// </summary>
        public string Generate()
        {
            string selectStmt = string.Empty;

            if (_fileKind == "ASO")
                selectStmt = GenerateASO();

            if (_fileKind == "ASL")
                selectStmt = GenerateASL();
            else if (_fileKind == "RPS")
                selectStmt = GenerateRPS();
            else if (_fileKind == "RPS2")
                selectStmt = GenerateRPS2();
            else if (_fileKind == "KLT")
                selectStmt = GenerateKLT();
            else if (_fileKind == "SLO_ID_FOR_PLT")
                selectStmt = GenerateSLO_ID_FOR_PLT();
            else if (_fileKind == "SLO_ID_JED")
                selectStmt = GenerateSLO_ID_JED();
            else if (_fileKind == "SLO_ID_PROD")
                selectStmt = GenerateSLO_ID_PROD();

            if (_fileKind == "RPK")
                selectStmt = GenerateRPK();

            // The trace holds the complete statement, including every value substituted from
            // configuration and exported records.
            JallelixLogger.Trace(_fileKind + " - SQL query:\r\n" + selectStmt);
            return selectStmt;
        }

        /// <summary>
        /// The three SLO kinds return their stored statement unchanged. It is not passed through
        /// string.Format, so braces in it stay literal and no placeholder is filled.
        /// </summary>
        private string GenerateSLO_ID_JED()
        {
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return queryReader.GetSqlStmt("SLO_ID_JED");
        }

        private string GenerateSLO_ID_FOR_PLT()
        {
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return queryReader.GetSqlStmt("SLO_ID_FOR_PLT");
        }

        private string GenerateSLO_ID_PROD()
        {
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return queryReader.GetSqlStmt("SLO_ID_PROD");
        }

        /// <summary>
        /// Restricts the ASL template to articles of the exported ASO records and excludes the
        /// configured JM_PROD_NAME abbreviation. With ASO IDs 5 and 7 the fragment becomes
        /// "j.id_artykulu in (0,5,7) and j.skrot&lt;&gt;'name'".
        /// </summary>
        private string GenerateASL()
        {
            // The leading 0 keeps the IN list valid when no ASO records exist: the list is then
            // just "(0)". Each ID is appended with its own leading comma.
            string whereClauseTemplate = "j.id_artykulu in (0{0}) and j.skrot<>'{1}'";
            string whereClause = string.Empty;
            // A missing "ASO" key is allowed here, unlike the "RPS" lookup in GenerateKLTWithRPS,
            // and produces the list "(0)".
            if (_exportedData.ContainsKey("ASO"))
            {
                foreach (var aso in _exportedData["ASO"])

                {
                    // The "as" cast gives null for an item that is not an ASO, and reading ID_ASO
                    // from it then throws NullReferenceException. IDs are joined unquoted, so they
                    // must be numeric text.
                    whereClause += "," + (aso as ASO).ID_ASO;
                }
            }


            // Only the production name is escaped, because it sits inside quotes. For example,
            // O'Brien becomes O''Brien.
            whereClause = string.Format(whereClauseTemplate, whereClause, EscapeSqlLiteral(JallelixConfiguration.Configuration.JM_PROD_NAME));
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            // The template must contain a {0} placeholder. Any literal braces elsewhere in it must
            // be doubled, or string.Format throws FormatException. The same applies to every
            // template formatted in this class.
            return string.Format(queryReader.GetSqlStmt("ASL"), whereClause);
        }

        private string GenerateKLT()
        {
            // Three client ranges are supported: all clients of the company, clients found on
            // exported sales (also for the wizard's dates), and clients matched by the configured
            // field. Any other range returns an empty query.
            if (JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.All)
            {
                // Every client of the configured company: the fragment is just "f.Nazwa='company'"
                // with the company name escaped.
                XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
                return string.Format(queryReader.GetSqlStmt("KLT"), string.Format("f.Nazwa='{0}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName)));
            }
            else if (JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.OnlyInReport
                || JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.SelectedDate || JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.CurrentDate)
                return GenerateKLTWithRPS();
            else if (JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.ByAttribute)
            {
                // Any method other than Equal, Separated included, becomes a like comparison on
                // one quoted value; there is no in(...) form for clients. With field "Pole3",
                // method Equal and value VIP, the fragment reads "k.pole3 = 'VIP' and
                // f.nazwa='company'".
                XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
                return string.Format(queryReader.GetSqlStmt("KLT"), string.Format("{0} {1} '{2}' and f.nazwa='{3}'", _clientFieldIdent, JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal ? "=" : "like", EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentClients), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName)));
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Selects the clients named on exported sales together with their payers. With two sales
        /// whose ID_KLT are 12 and 40, and payers 12 and 0, the list grows to ",12,12,40,0" and the
        /// fragment becomes "k.id_kontrahenta in (0,12,12,40,0)". Duplicates are harmless inside
        /// IN.
        /// </summary>
        private string GenerateKLTWithRPS()
        {
            string whereClauseTemplate = "k.id_kontrahenta in (0{0})";
            string whereClause = string.Empty;
            string ID_KLT = string.Empty;
            // Unlike ASL, this path requires an "RPS" entry: the dictionary indexer throws
            // KeyNotFoundException when the key is absent. An empty list yields "in (0)".
            foreach (var rps in _exportedData["RPS"])
            {
                // ID_KLT is joined unquoted, so it must be numeric text for the IN list to parse.
                ID_KLT = (rps as RPS).Header.ID_KLT;
                whereClause += "," + (rps as RPS).Header.ID_KLT;
               
                // Runs one database query per sales record, so N sales cost N round trips before
                // the KLT query is even built.
                whereClause += ","+IdPlatnika(ID_KLT);
            }

            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("KLT"), string.Format(whereClauseTemplate, whereClause));
        }

        /// <summary>
        /// Looks up the payer of the given client ID in KONTRAHENT and returns it as a decimal.
        /// </summary>
        decimal IdPlatnika(string idst)
        {
            
            // The ID is inserted unquoted after the literal 0 of the template.
            string sql = string.Format("select ID_PLATNIKA,',' from KONTRAHENT where ID_KONTRAHENTA in (0{0})", idst);
            decimal ID_PLATNIKA;
            try
            {
                // The scalar is turned into text and parsed as a decimal. A failing query, a
                // result that cannot be turned into text, or text that does not parse is caught
                // and gives 0. That 0 joins the same 0 that already pads the IN list.
                ID_PLATNIKA = decimal.Parse(SqlHelper.Instance.GetScalar(sql).ToString());
            }
            catch (Exception)
            {
                ID_PLATNIKA = 0;
                
            }

            return ID_PLATNIKA;

        }

        /// <summary>
        /// Doubles single quotes so the value can sit between quotes in a T-SQL literal. Null is
        /// returned unchanged, and string.Format renders a null argument as empty text, so the
        /// literal becomes ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            if (value == null)
                return null;

            return value.Replace("'", "''");
        }

        /// <summary>
        /// Sales query. Two flags choose among four fragments, and each has a Separated in(...)
        /// form and a single-value form. Dates are written as yyyyMMdd inside quotes, an
        /// unseparated form SQL Server reads the same under any language setting, and both date
        /// bounds are inclusive.
        /// </summary>
        private string GenerateRPS()
        {
            string whereClause = string.Empty;

            // With competition products off, a row passes only through the product field filter.
            // The branch below also admits rows whose competition field is non-empty.
            if (JallelixConfiguration.Configuration.CanExportCompetitionProducts == false)
            {
                // A single-store export adds m.symbol = StoreSymbol. The all-store branch drops
                // that condition and keeps the company and date filters.
                if (JallelixConfiguration.Configuration.AllStoreExport == false)
                {
                    // In the Separated mode the setting is inserted raw inside in(...), so it must
                    // already be a comma-separated list of SQL literals such as 'A','B'. It is not
                    // passed through EscapeSqlLiteral, because that would double the quotes that
                    // delimit the list items.
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);
                    else
                        whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts));
                }
                else
                {
                    // Same raw list rule as the Separated case in the single-store branch above:
                    // ValueIdentProducts must already be a list of quoted literals.
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);

                    else
                        whereClause = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts));
                }
            }
            else
            {
                // The parentheses keep the OR inside the product test, so the store, company and
                // date conditions still apply to competition rows. Example: "... and (a.pole1 =
                // 'X' or isnull(a.pole2,'')<>'')".
                if (JallelixConfiguration.Configuration.AllStoreExport == false)
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} in({5}) or isnull({6},'')<>'')", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} {5} '{6}' or isnull({7},'')<>'')", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
                else
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} in({4}) or isnull({5},'')<>'')", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        whereClause = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} {4} '{5}' or isnull({6},'')<>'')", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
            }
            // The fragment is replaced by the resolver's result, with "m.symbol" given as the
            // store column. It runs in both the single-store and all-store modes.
            whereClause = WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(whereClause, "m.symbol");
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("RPS"), whereClause);
        }

        /// <summary>
        /// Same filter shapes as the non-competition branches of GenerateRPS, but the dates are
        /// taken from dm.DataWystawienia. There is no competition-product branch and no
        /// WarehouseSelectionResolver pass.
        /// </summary>
        private string GenerateRPS2()
        {
            string whereClause = string.Empty;

            if (JallelixConfiguration.Configuration.AllStoreExport == false)
            {
                if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dm.DataWystawienia>='{2}' and dm.DataWystawienia<='{3}' and {4} in({5})", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);

                else
                    whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dm.DataWystawienia>='{2}' and dm.DataWystawienia<='{3}' and  {4} {5} '{6}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts));
            }
            else
            {
                if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    whereClause = string.Format("f.nazwa='{0}' and dm.DataWystawienia>='{1}' and dm.DataWystawienia<='{2}' and {3} in({4})", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);
                else
                    whereClause = string.Format("f.nazwa='{0}' and dm.DataWystawienia>='{1}' and dm.DataWystawienia<='{2}' and  {3} {4} '{5}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts));
            }
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("RPS2"), whereClause);
        }

        private string GenerateSELLEBEX()
        {
            string whereClause = string.Empty;

            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("SELLEBEX"), whereClause);
        }

        /// <summary>
        /// There is no Separated branch here. Any method other than Equal becomes a like comparison
        /// on the quoted value.
        /// </summary>
        private string GenerateRPK()
        {
            string whereClause = string.Empty;

            // Product filter as in GenerateRPS without competition products, but with only the =
            // or like forms. The single-store case again adds the m.symbol condition.
            if (JallelixConfiguration.Configuration.AllStoreExport == false)
            {
                whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts));
            }
            else
            {
                whereClause = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts));
            }

            // Same store-selection pass as in GenerateRPS, applied after the fragment is built.
            whereClause = WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(whereClause, "m.symbol");

            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("RPK"), whereClause);
        }

        private string GenerateSMK()
        {
            string whereClause = string.Empty;
            whereClause = WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(whereClause, "m.symbol");
            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("SMK"), whereClause);
        }

        /// <summary>
        /// Article query. It mirrors GenerateRPS without any date condition. In the non-competition
        /// branches the company test comes last.
        /// </summary>
        private string GenerateASO()
        {
            string whereClause = string.Empty;

            if (JallelixConfiguration.Configuration.CanExportCompetitionProducts == false)
            {
                if (JallelixConfiguration.Configuration.AllStoreExport == false)
                {
                    // The configured list goes into in(...) raw, as described for GenerateRPS,
                    // while the store symbol and company name are escaped.
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("m.symbol='{0}' and {1} in({2}) and f.nazwa='{3}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName));
                    else
                        whereClause = string.Format("m.symbol='{0}' and {1} {2} '{3}' and f.nazwa='{4}'", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName));
                }
                else
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("{0} in({1}) and f.nazwa='{2}'", _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName));
                    else
                        whereClause = string.Format("{0} {1} '{2}' and f.nazwa='{3}'", _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName));
                }
            }
            else
            {
                // With competition products on, an article also passes when its competition field
                // is non-empty. The OR stays inside the parentheses, so the store and company
                // conditions still hold.
                if (JallelixConfiguration.Configuration.AllStoreExport == false)
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and ({2} in({3}) or isnull({4},'')<>'' )", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        whereClause = string.Format("m.symbol='{0}' and f.nazwa='{1}' and ({2} {3} '{4}' or isnull({5},'')<>'' )", EscapeSqlLiteral(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
                else
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whereClause = string.Format("f.nazwa='{0}' and ({1} in({2}) or isnull({3},'')<>'' )", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        whereClause = string.Format("f.nazwa='{0}' and ({1} {2} '{3}' or isnull({4},'')<>'')", EscapeSqlLiteral(JallelixConfiguration.Configuration.CompanyName), _productFieldIdent, (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal ? "=" : "like"), EscapeSqlLiteral(JallelixConfiguration.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
            }

            // Store selection is applied to the finished fragment with "m.symbol" as the store
            // column, just as for RPS and RPK.
            whereClause = WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(whereClause, "m.symbol");

            XmlQueryReader queryReader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return string.Format(queryReader.GetSqlStmt("ASO"), whereClause);
        }

        /// <summary>
        /// Turns the configured product field name into a column expression. For example,
        /// "Kategoria Pole3" becomes "ka.pole3" and "Producent" becomes "a.producent". Matching is
        /// exact and case-sensitive. A name with no case is returned unchanged and used as written.
        /// The aliases a, ka and katree must exist in every template that uses this value.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                switch (JallelixConfiguration.Configuration.ProductFieldIdent)
                {
                    case "Nazwa": return "a.Nazwa";
                    case "Nazwa kategorii": return "ka.Nazwa";
                    case "Kategoria wielopoziomowa": return "katree.Nazwa";
                    case "Wyroznik": return "a.wyroznik";
                    case "Producent": return "a.producent";
                    case "Pole1": return "a.pole1";
                    case "Pole2": return "a.pole2";
                    case "Pole3": return "a.pole3";
                    case "Pole4": return "a.pole4";
                    case "Pole5": return "a.pole5";
                    case "Pole6": return "a.pole6";
                    case "Pole7": return "a.pole7";
                    case "Pole8": return "a.pole8";
                    case "Pole9": return "a.pole9";
                    case "Pole10": return "a.pole10";
                    case "Kategoria Pole1": return "ka.pole1";
                    case "Kategoria Pole2": return "ka.pole2";
                    case "Kategoria Pole3": return "ka.pole3";
                    case "Kategoria Pole4": return "ka.pole4";
                    case "Kategoria Pole5": return "ka.pole5";
                    case "Kategoria Pole6": return "ka.pole6";
                    case "Kategoria Pole7": return "ka.pole7";
                    case "Kategoria Pole8": return "ka.pole8";
                    case "Kategoria Pole9": return "ka.pole9";
                    case "Kategoria Pole10": return "ka.pole10";
                    default: return JallelixConfiguration.Configuration.ProductFieldIdent;
                }
            }
        }

        /// <summary>
        /// Client-side counterpart used by the ByAttribute range. Most names map to k columns, and
        /// "Kategoria" names map to ka columns. It has no category-name or multi-level category
        /// cases, so those names pass through unchanged like any other unmatched value.
        /// </summary>
        private string _clientFieldIdent
        {
            get
            {
                switch (JallelixConfiguration.Configuration.ClientFieldIdent)
                {
                    case "Nazwa": return "k.Nazwa";
                    case "Wyroznik": return "k.wyroznik";
                    case "Producent": return "a.producent";
                    case "Pole1": return "k.pole1";
                    case "Pole2": return "k.pole2";
                    case "Pole3": return "k.pole3";
                    case "Pole4": return "k.pole4";
                    case "Pole5": return "k.pole5";
                    case "Pole6": return "k.pole6";
                    case "Pole7": return "k.pole7";
                    case "Pole8": return "k.pole8";
                    case "Pole9": return "k.pole9";
                    case "Pole10": return "k.pole10";
                    case "Kategoria Pole1": return "ka.pole1";
                    case "Kategoria Pole2": return "ka.pole2";
                    case "Kategoria Pole3": return "ka.pole3";
                    case "Kategoria Pole4": return "ka.pole4";
                    case "Kategoria Pole5": return "ka.pole5";
                    case "Kategoria Pole6": return "ka.pole6";
                    case "Kategoria Pole7": return "ka.pole7";
                    case "Kategoria Pole8": return "ka.pole8";
                    case "Kategoria Pole9": return "ka.pole9";
                    case "Kategoria Pole10": return "ka.pole10";
                    default: return JallelixConfiguration.Configuration.ClientFieldIdent;
                }
            }
        }

        /// <summary>
        /// Same mapping as the product lookup plus the two index columns, Indeks_katalogowy and
        /// Indeks_handlowy. The result is only used inside isnull(...,'')&lt;&gt;'' tests, so any
        /// column whose value can be null or text fits.
        /// </summary>
        private string _competitionProductsFieldIdent
        {
            get
            {
                switch (JallelixConfiguration.Configuration.CompetitionProductsFieldIdent)
                {
                    case "Nazwa": return "a.Nazwa";
                    case "Indeks_katalogowy": return "a.Indeks_katalogowy";
                    case "Indeks_handlowy": return "a.Indeks_handlowy";
                    case "Nazwa kategorii": return "ka.Nazwa";
                    case "Kategoria wielopoziomowa": return "katree.Nazwa";
                    case "Wyroznik": return "a.wyroznik";
                    case "Producent": return "a.producent";
                    case "Pole1": return "a.pole1";
                    case "Pole2": return "a.pole2";
                    case "Pole3": return "a.pole3";
                    case "Pole4": return "a.pole4";
                    case "Pole5": return "a.pole5";
                    case "Pole6": return "a.pole6";
                    case "Pole7": return "a.pole7";
                    case "Pole8": return "a.pole8";
                    case "Pole9": return "a.pole9";
                    case "Pole10": return "a.pole10";
                    case "Kategoria Pole1": return "ka.pole1";
                    case "Kategoria Pole2": return "ka.pole2";
                    case "Kategoria Pole3": return "ka.pole3";
                    case "Kategoria Pole4": return "ka.pole4";
                    case "Kategoria Pole5": return "ka.pole5";
                    case "Kategoria Pole6": return "ka.pole6";
                    case "Kategoria Pole7": return "ka.pole7";
                    case "Kategoria Pole8": return "ka.pole8";
                    case "Kategoria Pole9": return "ka.pole9";
                    case "Kategoria Pole10": return "ka.pole10";
                    default: return JallelixConfiguration.Configuration.CompetitionProductsFieldIdent;
                }
            }
        }
    }
}
