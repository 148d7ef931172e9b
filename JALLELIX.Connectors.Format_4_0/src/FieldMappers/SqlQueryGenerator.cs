/*
 * Builds the SQL text that each export file kind reads from the database. Generate picks a builder
 * by kind. Each builder loads a named template from XmlQueryReader for the configured connector
 * version and fills its {0} with a condition built from configuration: company name, optional
 * store symbol, date range, and the product or client identification field and method. The three
 * constructors set different state, and each builder reads only some of it. RPS and RPK need the
 * export settings. GRK, RGB and the report-driven KLT mode need the shared dictionary. Those
 * builders read ids from rows stored under other kinds' keys, so ASO and KLT rows must be present
 * before GRK, GRK rows before RGB, and RPS and RPK rows before KLT in those modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;
using JallelixConfiguration = JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    internal class SqlQueryGenerator
    {
        /// <summary>
        /// Selects the builder in Generate; the comparison is exact and case-sensitive.
        /// </summary>
        private string _fileKind;
        /// <summary>
        /// Supplies DateFrom and DateTo to RPS, RPS2 and RPK. It is set only by the second
        /// constructor, so those builders throw NullReferenceException when the generator was made
        /// any other way.
        /// </summary>
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// Maps a kind key such as "ASO" or "GRK" to the rows already exported for that kind. Each
        /// builder casts every entry to that kind's row type, so a list must hold only rows of its
        /// key's type.
        /// </summary>
        private Dictionary<string, List<Object>> _exportedData;

        /// <summary>
        /// Leaves both settings and data null, so only builders that need neither can run: ASO,
        /// SLO_ID_PROD, and KLT in the All or ByAttribute range.
        /// </summary>
        public SqlQueryGenerator (string fileKind)
        {
            _fileKind = fileKind;
        }

        public SqlQueryGenerator(ExportSettingsType exportSettings, string fileKind)
        {
            _exportSettings = exportSettings;
            _fileKind = fileKind;
        }

        /// <summary>
        /// The field keeps the caller's dictionary object itself, so rows the caller adds after
        /// construction are seen by later Generate calls.
        /// </summary>
        public SqlQueryGenerator(ref Dictionary<string, List<Object>> exportedData, string fileKind)
        {
            _exportedData = exportedData;
            _fileKind = fileKind;
        }

        /// <summary>
        /// Returns the filled query for _fileKind. Every path, including an unmatched kind, passes
        /// through the trace log before returning.
        /// </summary>
        public string Generate()
        { 
        
            string sql = String.Empty;
            // Only these kinds are dispatched. Any other kind leaves the query empty, and the
            // empty string is still logged and returned.
            if (_fileKind == "ASO")
                sql = GenerateASO();
            else if (_fileKind == "RPS")
                sql = GenerateRPS();
            else if (_fileKind == "RPK")
                sql = GenerateRPK();
            else if (_fileKind == "KLT")
                sql = GenerateKLT();
            else if (_fileKind == "SLO_ID_PROD")
                sql = GenerateSLO_ID_PROD();
            else if (_fileKind == "GRK")
                sql = GenerateGRK();
            else if (_fileKind == "RGB")
                sql = GenerateRGB();

            JallelixLogger.Trace(_fileKind + " - SQL query:\r\n" + sql);
            return sql;
        }

        /// <summary>
        /// Doubles each single quote so the value cannot close the surrounding '...' literal;
        /// O'Brien becomes O''Brien. Null stays null, and string.Format renders it as nothing, so
        /// the literal becomes ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the SLO_ID_JED template as stored; no string.Format is applied, so braces in it
        /// stay literal.
        /// </summary>
        private string GenerateSLO_ID_JED()
        {
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return reader.GetSqlStmt("SLO_ID_JED");
        }

        private string GenerateSLO_ID_FOR_PLT()
        {
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return reader.GetSqlStmt("SLO_ID_FOR_PLT");
        }

        private string GenerateSLO_ID_PROD()
        {
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            return reader.GetSqlStmt("SLO_ID_PROD");
        }

        /// <summary>
        /// Selects rows for the exported articles, excluding those whose skrot equals the
        /// configured JM_PROD_NAME.
        /// </summary>
        private string GenerateASL()
        {
            // The 0 before {0} keeps the list valid when no ids are collected. ASO ids 5 and 7
            // give whStr ",5,7" and the condition "j.id_artykulu in (0,5,7)"; with no ASO rows it
            // reads "in (0)".
            string sqlTemplate = "j.id_artykulu in (0{0}) and j.skrot<>'{1}'";
            string whStr = String.Empty;

            // Without an "ASO" key the loop is skipped and only the 0 remains in the list.
            if(_exportedData.ContainsKey("ASO"))
            foreach (var e in _exportedData["ASO"]) 
            {
                whStr=whStr + ","+((e as Format_4_0.FileStruct.ASO).ID_ASO);
            }

            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("ASL");
            // The inner Format builds the condition, and the outer one places it at {0} of the ASL
            // template.
            return string.Format(sql, String.Format(sqlTemplate, whStr, EscapeSqlText(JallelixConfiguration.Configuration.JM_PROD_NAME)));

        }

        /// <summary>
        /// Groups of the exported articles and clients; as in ASL, the ids come from the ASO and
        /// KLT rows already in the shared dictionary, each list led by 0.
        /// </summary>
        private string GenerateGRK()
        {
            // {0} is the store symbol and {1} the company name. {2} lists article ids matched
            // against groups of kind 'A', and {3} lists client ids matched against groups of kind
            // 'K'. ASO ids 3 and KLT ids 8 and 9 give "(0,3)" and "(0,8,9)".
            string sqlTemplate = "m.symbol='{0}' and f.nazwa='{1}' and ((g.rodzaj='A' and ge.id_elementu in (0{2})) or (g.rodzaj='K' and ge.id_elementu in (0{3})))";
            string asoStr = String.Empty;
            string kltStr = String.Empty;

            // Each missing key leaves its list as just 0, so that half of the or matches no
            // elements.
            if (_exportedData.ContainsKey("ASO"))
                foreach (var e in _exportedData["ASO"])
                    asoStr = asoStr + "," + (e as FileStruct.ASO).ID_ASO;
            if (_exportedData.ContainsKey("KLT"))
                foreach (var e in _exportedData["KLT"])
                    kltStr = kltStr + "," + (e as FileStruct.KLT).ID_KLT;

            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("GRK");
            return string.Format(sql, String.Format(sqlTemplate, EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), asoStr, kltStr));
        }

        /// <summary>
        /// Discounts between the article and client groups exported in GRK.
        /// </summary>
        private string GenerateRGB()
        {
            // {2} takes the article group ids and {3} the client group ids. A discount row must
            // match one group from each list.
            string sqlTemplate = "m.symbol='{0}' and f.nazwa='{1}' and r.id_grupy_aso in (0{2}) and r.id_grupy_klt in (0{3})";
            string asoStr = String.Empty;
            string kltStr = String.Empty;

            if (_exportedData.ContainsKey("GRK"))
                foreach (var e in _exportedData["GRK"])
                {
                    // Only WSK_ASO_KLT equal to "A" counts as an article group. Any other value,
                    // null included, sends the group to the client list. GRK rows (A,4), (K,9) and
                    // (X,11) give "(0,4)" and "(0,9,11)".
                    if ((e as FileStruct.GRK).WSK_ASO_KLT == "A")
                        asoStr = asoStr + "," + (e as FileStruct.GRK).ID_GRUPA;
                    else
                        kltStr = kltStr + "," + (e as FileStruct.GRK).ID_GRUPA;
                }

            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("RGB");
            return string.Format(sql, String.Format(sqlTemplate, EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), asoStr, kltStr));
        }

        /// <summary>
        /// Chooses the client condition from ClientExportRangeType. Any range type not handled
        /// below returns an empty string, which Generate logs and returns.
        /// </summary>
        private string GenerateKLT()
        {
            if (JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.All)
            {
                // Takes every client of the company plus the payers of clients billed to another
                // payer, so those payers are exported even if they belong elsewhere. No leading 0
                // is needed because Platnicy_all always ends its list with 0.
                string sqlTemplate = "f.Nazwa='{0}' or (k.id_kontrahenta in ({1}))";
                XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
                string sql = reader.GetSqlStmt("KLT");
                return string.Format(sql, String.Format(sqlTemplate, EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), Platnicy_all()));
            }
            else if (JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.OnlyInReport
                || JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.SelectedDate || JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.CurrentDate)
                return GenerateKLTWithRPS();
            else if (JallelixConfiguration.Configuration.ClientExportRangeType == ClientExportRangeTypes.ByAttribute)
            {
                // {1} is the client field expression, {2} the operator, {3} and {5} the optional
                // percent signs, {4} the value, and {6} the payer list. A payer list of "12,0"
                // becomes "(0,12,0)"; repeated ids do not change what in matches.
                string sqlTemplate = "f.nazwa='{0}' and ({1} {2} '{3}{4}{5}' or (k.id_kontrahenta in (0,{6})))";
                XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
                string sql = reader.GetSqlStmt("KLT");
                // Equal produces "= 'X'". Any other method produces "like '%X%'", so the value
                // matches anywhere in the field. The field expression itself is inserted unquoted.
                return string.Format(sql, String.Format(sqlTemplate, EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _clientFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal) ? "=" : "like"), ((JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal) ? "" : "%"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentClients), ((JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal) ? "" : "%"), Platnicy_all_ByAttribute()));
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Limits clients to those on exported documents, each with its payer. Unlike GRK there is
        /// no ContainsKey check, so both "RPS" and "RPK" must be present in the dictionary, or a
        /// KeyNotFoundException is thrown.
        /// </summary>
        private string GenerateKLTWithRPS()
        {
            string sqlTemplate = "k.id_kontrahenta in (0{0})";
            string whStr = String.Empty;

            // Each RPS header adds its client id and then that client's payer id, which costs one
            // database query per header. Client 15 with payer 20 appends ",15,20".
            foreach (var e in _exportedData["RPS"])
            {
                string idst = String.Empty;
                idst = (e as FileStruct.RPS).Header.ID_KLT;
                whStr = whStr + "," + (e as FileStruct.RPS).Header.ID_KLT;
                whStr = whStr + "," + IdPlatnika(idst).ToString();
                
            }

            // Each item of each RPK row adds its own client id and payer id the same way. Repeats
            // of ids already added from RPS are kept, and in ignores them.
            foreach (var e in _exportedData["RPK"])
            {
                foreach (var e2 in (e as FileStruct.RPK).Items)
                {
                    string idst = String.Empty;
                    idst = e2.ID_KLT;
                    whStr = whStr + "," + e2.ID_KLT;
                    whStr = whStr + "," + IdPlatnika(idst).ToString();
                }
            }

            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("KLT");
            // RPS client 15 with payer 20 and an RPK item for client 15 give "k.id_kontrahenta in
            // (0,15,20,15,20)".
            return string.Format(sql, String.Format(sqlTemplate, whStr));
        }

        /// <summary>
        /// Looks up the payer of one client and returns it as a decimal. A null or non-numeric
        /// scalar, or any exception from the query, yields 0, which only adds a harmless 0 to the
        /// caller's list.
        /// </summary>
        private decimal IdPlatnika(string idst)
        {
            // The id is appended after 0 with no comma, so id 15 reads (015), the numeric literal
            // 15. An empty id reads (0).
            string sql = string.Format("select ID_PLATNIKA,',' from KONTRAHENT where ID_KONTRAHENTA in (0{0})", idst);
            decimal result;
            try
            {
                result = decimal.Parse(SqlHelper.Instance.GetScalar(sql).ToString());

            }
            catch (Exception ex)
            {
                result = 0;
            }
            return result;
        }

        private string Platnicy_all()
        {
            // The T-SQL appends each payer id and a comma to @conacat, then adds a final 0. Payers
            // 12 and 34 give "12,34,0", and no rows give "0". Only clients whose payer differs
            // from themselves contribute, and a payer shared by several clients appears once per
            // client.
            string sql = string.Format(@"declare @conacat nvarchar(max) Set @conacat = '' 
                                     select @conacat = @conacat +
                                     coalesce(cast(k.id_platnika as varchar(8))+',',cast(k.id_platnika as varchar(8)))   
                                     from kontrahent k inner join firma f on (k.id_firmy=f.id_firmy) where f.nazwa='{0}' and k.id_kontrahenta<>k.id_platnika
                                     select @conacat +'0'", EscapeSqlText(JallelixConfiguration.Configuration.CompanyName));
            // Starts at "0" so the in list in GenerateKLT stays valid even before the query
            // returns.
            string result = "0";
            try
            {
                result = SqlHelper.Instance.GetScalar(sql).ToString();

            }
            catch (Exception ex)
            {
                // If the query fails, no payer is added: the list stays "0".
                result = "0";
            }
            return result;
        }

        private string Platnicy_all_ByAttribute()
        {
            // Same concatenation as Platnicy_all, but it also adds the payer of every client
            // matching the attribute condition. Those clients' payers are then exported with them,
            // even when the client is its own payer.
            string sql = string.Format(@"declare @conacat nvarchar(max) Set @conacat = '' 
                                     select @conacat = @conacat +
                                     coalesce(cast(k.id_platnika as varchar(8))+',',cast(k.id_platnika as varchar(8)))   
                                     from kontrahent k inner join firma f on (k.id_firmy=f.id_firmy) where f.nazwa='{0}' and (k.id_kontrahenta<>k.id_platnika or {1} {2} '{3}{4}{5}')
                                     select @conacat +'0'",EscapeSqlText(JallelixConfiguration.Configuration.CompanyName),_clientFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal) ? "=" : "like"), ((JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal) ? "" : "%"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentClients), ((JallelixConfiguration.Configuration.MethodIdentClient == MethodsIdentField.Equal) ? "" : "%"));

            string result = "0";
            try
            {
                result = SqlHelper.Instance.GetScalar(sql).ToString();

            }
            catch (Exception ex)
            {
                // A failed query falls back to "0". The prefix in the ByAttribute template then
                // gives "(0,0)", so only the attribute match selects clients.
                result = "0";
            }
            return result;
        }

        /// <summary>
        /// Builds the condition for document headers in the export date range. Both bounds are
        /// inclusive and formatted as yyyyMMdd, eight digits with no separators.
        /// </summary>
        private string GenerateRPS()
        {
            string whStr = String.Empty;

            // When AllStoreExport is false the store symbol is also required; otherwise documents
            // from every store of the company are included.
            if (JallelixConfiguration.Configuration.AllStoreExport == false)
            {
                // Separated inserts the configured value verbatim into in(...). The value must
                // already be a valid SQL list such as 'A','B'.
                if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})",
                              EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);
                else
                    whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'",
                           EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts));

            }
            else
            {
                // Same two product forms as above, without the store filter.
                if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})",
                              EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);
                else
                    whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'",
                           EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts));
            }
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("RPS");
            // The date placeholders are filled before the product condition is applied, so the
            // settings must be present even when every document would match.
            return string.Format(sql, whStr);

        }

        /// <summary>
        /// Unlike RPS there is no Separated branch. Percent signs always surround the value, and
        /// any method other than Equal, Separated included, uses like.
        /// </summary>
        private string GenerateRPS2()
        {
            string whStr = String.Empty;
            if (JallelixConfiguration.Configuration.AllStoreExport == false)
                whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '%{6}%'",
                       EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts));
            else
                whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '%{5}%'",
                       EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts));

            // Reads the RPS2 template, which is a separate entry from RPS.
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("RPS2");
            return string.Format(sql, whStr);
        }

        /// <summary>
        /// The SELLEBEX template is filled with an empty condition.
        /// </summary>
        private string GenerateSELLEBEX()
        {
            string whStr = String.Empty;
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("SELLEBEX");
            return string.Format(sql, whStr);
        }

        /// <summary>
        /// Builds the same store, company, date and product conditions as RPS, with a second switch
        /// for competition products. That gives four cases, each split by Separated.
        /// </summary>
        private string GenerateRPK()
        {
            string whStr = String.Empty;

            // AllStoreExport false adds the store symbol to every branch below.
            if (JallelixConfiguration.Configuration.AllStoreExport == false)
            {
                if (JallelixConfiguration.Configuration.CanExportCompetitionProducts == false)
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})",
                                  EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);
                    else
                        whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'",
                               EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts));
                }
                else
                {
                    // With competition products enabled, any row whose competition field is not
                    // null or empty also matches. The parentheses keep that or inside the product
                    // test, so the store, company and date conditions still apply.
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and ({4} in({5}) or isnull({6},'')<>'')",
                                  EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        whStr = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} {5} '{6}' or isnull({7},'')<>'')",
                               EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
            }
            else
            {
                if (JallelixConfiguration.Configuration.CanExportCompetitionProducts == false)
                {
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})",
                                  EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts);
                    else
                        whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'",
                               EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts));
                }
                else
                {
                    // Same competition form without the store filter. The Separated value is again
                    // inserted unquoted into in(...).
                    if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and ({3} in({4}) or isnull({5},'')<>'')",
                                  EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        whStr = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} {4} '{5}' or isnull({6},'')<>'')",
                               EscapeSqlText(JallelixConfiguration.Configuration.CompanyName), _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
            }

            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("RPK");
            return string.Format(sql, whStr);
        }

        /// <summary>
        /// Like GenerateSELLEBEX, it fills the SMK template's {0} with an empty string.
        /// </summary>
        private string GenerateSMK()
        {
            string whStr = string.Empty;
            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("SMK");
            return string.Format(sql, whStr);
        }

        /// <summary>
        /// Selects articles by product identification and company only. It has no date range and
        /// does not read _exportSettings or _exportedData, so any constructor works.
        /// </summary>
        private string GenerateASO()
        {
            string whStr = String.Empty;

            // Store symbol is required unless AllStoreExport is set.
            if (JallelixConfiguration.Configuration.AllStoreExport == false)
            {
                if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    whStr = string.Format("m.symbol='{0}' and {1} in({2}) and f.nazwa='{3}'",
                              EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, EscapeSqlText(JallelixConfiguration.Configuration.CompanyName));
                else
                    whStr = string.Format("m.symbol='{0}' and {1} {2} '{3}' and f.nazwa='{4}'",
                           EscapeSqlText(JallelixConfiguration.Configuration.StoreSymbol), _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName));

            }
            else
            {
                // Without the store filter, the product condition leads and the company name
                // follows it.
                if (JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    whStr = string.Format("{0} in({1}) and f.nazwa='{2}'",
                              _productFieldIdent, JallelixConfiguration.Configuration.ValueIdentProducts, EscapeSqlText(JallelixConfiguration.Configuration.CompanyName));
                else
                    whStr = string.Format("{0} {1} '{2}' and f.nazwa='{3}'",
                           _productFieldIdent, ((JallelixConfiguration.Configuration.MethodIdentProducts == MethodsIdentField.Equal) ? "=" : "like"), EscapeSqlText(JallelixConfiguration.Configuration.ValueIdentProducts), EscapeSqlText(JallelixConfiguration.Configuration.CompanyName));
            }

            XmlQueryReader reader = new XmlQueryReader(JallelixConfiguration.Configuration.ConnectorVersion);
            string sql = reader.GetSqlStmt("ASO");
            return string.Format(sql, whStr);
        }

        /// <summary>
        /// Turns the configured product field name into a column expression. The aliases a, ka and
        /// katree must be defined by the templates that use it. Matching is exact and
        /// case-sensitive: "Pole3" gives a.pole3, while "pole3" matches nothing and is returned as
        /// is.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                // An unlisted setting is returned unchanged and inserted unquoted, so it can name
                // a column expression directly.
                string result = JallelixConfiguration.Configuration.ProductFieldIdent;
                if (result == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (result == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (result == "Wyroznik")
                    return "a.wyroznik";
                else if (result == "Producent")
                    return "a.producent";
                else if (result == "Pole1")
                    return "a.pole1";
                else if (result == "Pole2")
                    return "a.pole2";
                else if (result == "Pole3")
                    return "a.pole3";
                else if (result == "Pole4")
                    return "a.pole4";
                else if (result == "Pole5")
                    return "a.pole5";
                else if (result == "Pole6")
                    return "a.pole6";
                else if (result == "Pole7")
                    return "a.pole7";
                else if (result == "Pole8")
                    return "a.pole8";
                else if (result == "Pole9")
                    return "a.pole9";
                else if (result == "Pole10")
                    return "a.pole10";
                else
                    return result;
            }          

        }

        /// <summary>
        /// Maps the client field name to a column on k, or on ka for the "Kategoria PoleN" names.
        /// "Kategoria Pole2" gives ka.pole2, and an unlisted name is returned unchanged.
        /// </summary>
        private string _clientFieldIdent
        {
            get
            {
                string result = JallelixConfiguration.Configuration.ClientFieldIdent;
                if (result == "Nazwa")
                    return "k.Nazwa";
                else if (result == "Wyroznik")
                    return "k.wyroznik";
                else if (result == "Pole1")
                    return "k.pole1";
                else if (result == "Pole2")
                    return "k.pole2";
                else if (result == "Pole3")
                    return "k.pole3";
                else if (result == "Pole4")
                    return "k.pole4";
                else if (result == "Pole5")
                    return "k.pole5";
                else if (result == "Pole6")
                    return "k.pole6";
                else if (result == "Pole7")
                    return "k.pole7";
                else if (result == "Pole8")
                    return "k.pole8";
                else if (result == "Pole9")
                    return "k.pole9";
                else if (result == "Pole10")
                    return "k.pole10";
                else if (result == "Kategoria Pole1")
                    return "ka.pole1";
                else if (result == "Kategoria Pole2")
                    return "ka.pole2";
                else if (result == "Kategoria Pole3")
                    return "ka.pole3";
                else if (result == "Kategoria Pole4")
                    return "ka.pole4";
                else if (result == "Kategoria Pole5")
                    return "ka.pole5";
                else if (result == "Kategoria Pole6")
                    return "ka.pole6";
                else if (result == "Kategoria Pole7")
                    return "ka.pole7";
                else if (result == "Kategoria Pole8")
                    return "ka.pole8";
                else if (result == "Kategoria Pole9")
                    return "ka.pole9";
                else if (result == "Kategoria Pole10")
                    return "ka.pole10";
                else
                    return result;
            }

        }

        /// <summary>
        /// Accepts the product field names plus Nazwa, the two index columns and the ten category
        /// fields. The result is used only in the isnull test that RPK adds for competition
        /// products, and an unlisted name is returned as is.
        /// </summary>
        private string _competitionProductsFieldIdent
        {
            get
            {
                string result = JallelixConfiguration.Configuration.CompetitionProductsFieldIdent;
                if (result == "Nazwa")
                    return "a.Nazwa";
                else if (result == "Indeks_katalogowy")
                    return "a.Indeks_katalogowy";
                else if (result == "Indeks_handlowy")
                    return "a.Indeks_handlowy";
                else if (result == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (result == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (result == "Wyroznik")
                    return "a.wyroznik";
                else if (result == "Producent")
                    return "a.producent";
                else if (result == "Pole1")
                    return "a.pole1";
                else if (result == "Pole2")
                    return "a.pole2";
                else if (result == "Pole3")
                    return "a.pole3";
                else if (result == "Pole4")
                    return "a.pole4";
                else if (result == "Pole5")
                    return "a.pole5";
                else if (result == "Pole6")
                    return "a.pole6";
                else if (result == "Pole7")
                    return "a.pole7";
                else if (result == "Pole8")
                    return "a.pole8";
                else if (result == "Pole9")
                    return "a.pole9";
                else if (result == "Pole10")
                    return "a.pole10";
                else if (result == "Kategoria Pole1")
                    return "ka.pole1";
                else if (result == "Kategoria Pole2")
                    return "ka.pole2";
                else if (result == "Kategoria Pole3")
                    return "ka.pole3";
                else if (result == "Kategoria Pole4")
                    return "ka.pole4";
                else if (result == "Kategoria Pole5")
                    return "ka.pole5";
                else if (result == "Kategoria Pole6")
                    return "ka.pole6";
                else if (result == "Kategoria Pole7")
                    return "ka.pole7";
                else if (result == "Kategoria Pole8")
                    return "ka.pole8";
                else if (result == "Kategoria Pole9")
                    return "ka.pole9";
                else if (result == "Kategoria Pole10")
                    return "ka.pole10";
                else
                    return result;
            }

        }

    }
}
