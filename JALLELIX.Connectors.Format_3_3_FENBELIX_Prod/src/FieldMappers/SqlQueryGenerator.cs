/*
 * Builds the SQL text for each export file kind. Generate picks a private generator by the kind
 * string, and each generator reads a named statement from XmlQueryReader for the configured
 * connector version, then fills its placeholder with a where clause. That clause is built from
 * Configuration values, the export date range, and, for some kinds, rows that earlier mappers have
 * already put into the shared export dictionary. Which constructor is used decides which of the
 * settings and the dictionary are present, so a kind must be built with the constructor that
 * supplies what its generator reads. Three properties translate configured field labels into
 * aliased column expressions, and IdPlatnika runs an extra scalar query for each client while a
 * client list is being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Each instance is tied to one file kind, and only Generate exposes the generators.
    /// </summary>
    class SqlQueryGenerator
    {
        /// <summary>
        /// Holds the kind string that Generate compares, exactly and case-sensitively, against the
        /// supported kinds.
        /// </summary>
        private string _fileKind;
        /// <summary>
        /// Supplies DateFrom and DateTo to the RPS, RPS2 and RPK clauses. Only the constructor that
        /// takes export settings assigns it.
        /// </summary>
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// Holds rows from earlier mappers, keyed by file kind, such as "ASO" and "RPS". The ASL
        /// and KLT generators read it, so those mappers must have added their rows before this kind
        /// is generated.
        /// </summary>
        private Dictionary<string, List<object>> _exportedData;
        #region Constructors
        /// <summary>
        /// Fits kinds whose generators read neither export settings nor exported data, such as the
        /// SLO_ dictionaries.
        /// </summary>
        public SqlQueryGenerator(string fileKind)
        {
            _fileKind = fileKind;
        }
        /// <summary>
        /// Used for kinds whose where clause filters on the export date range.
        /// </summary>
        public SqlQueryGenerator(ExportSettingsType exportSettings, string fileKind)
        {
            _exportSettings = exportSettings;
            _fileKind = fileKind;
        }
        /// <summary>
        /// Stores the caller's dictionary reference, so rows the caller adds later are still
        /// visible when Generate runs.
        /// </summary>
        public SqlQueryGenerator(ref Dictionary<string, List<object>> exportedData, string fileKind)
        {
            _exportedData = exportedData; _fileKind = fileKind;
        }
        #endregion
        /// <summary>
        /// Returns the statement for _fileKind. Any kind that none of the tests match yields an
        /// empty string, which is still logged and returned.
        /// </summary>
        public string Generate()
        {
            string qry = string.Empty;
            // "ASO" is tested outside the following chain. None of the later tests match "ASO", so
            // the value set here is kept.
            if (_fileKind == "ASO")
                qry = this.GenerateASO();
            // This chain is separate from the "ASO" test above, and at most one branch in it sets
            // the query.
            if (_fileKind == "ASL")
                qry = this.GenerateASL();
            else if (_fileKind == "RPS")
                qry = this.GenerateRPS();
            else if (_fileKind == "RPS2")
                qry = this.GenerateRPS2();
            else if(_fileKind == "KLT")
                qry = this.GenerateKLT();
            else if (_fileKind == "KLT2")
                qry = this.GenerateKLT2();
            else if (_fileKind == "SLO_ID_FOR_PLT")
                qry = this.GenerateSLO_ID_FOR_PLT();
            else if (_fileKind == "SLO_ID_JED")
                qry = this.GenerateSLO_ID_JED();
            else if (_fileKind == "SLO_ID_PROD")
                qry = this.GenerateSLO_ID_PROD();
            // "RPK" is tested on its own after the chain. It matches no earlier test, so it cannot
            // overwrite another kind's query.
            if (_fileKind == "RPK")
                qry = this.GenerateRPK();
            
            // The full statement is written at trace level, so the query that actually ran can be
            // seen in the log.
            JallelixLogger.Trace(_fileKind + " - SQL query:\r\n" + qry); return qry;
        }
        #region Specific file types generators
        /// <summary>
        /// Returns the stored statement unchanged, with no where clause filled in.
        /// </summary>
        private string GenerateSLO_ID_JED()
        {
            return new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("SLO_ID_JED");
        }

        /// <summary>
        /// Returns the stored statement as read, without formatting.
        /// </summary>
        private string GenerateSLO_ID_FOR_PLT()
        {
            return new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("SLO_ID_FOR_PLT");
        }

        /// <summary>
        /// Returns the stored statement as read, without formatting.
        /// </summary>
        private string GenerateSLO_ID_PROD()
        {
            return new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("SLO_ID_PROD");
        }

        /// <summary>
        /// Limits units to the articles already exported as ASO and excludes the unit whose short
        /// name equals Configuration.JM_PROD_NAME.
        /// </summary>
        private string GenerateASL()
        {
            // The leading 0 keeps the list valid when there are no ASO rows. For example, article
            // ids 3 and 5 give "j.id_artykulu in (0,3,5)", and no rows give "in (0)".
            string where = "j.id_artykulu in (0{0}) and j.skrot<>'{1}'";
            // Each ASO row adds a comma and its ID_ASO, so the text starts with a comma that
            // follows the 0 in the template.
            string products = string.Empty;
            // _exportedData must not be null here, because ContainsKey is called on it. Only the
            // dictionary constructor assigns it. A missing "ASO" key leaves the list empty.
            if (_exportedData.ContainsKey("ASO"))
                foreach (var product in _exportedData["ASO"])
                    products += "," + (product as JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct.ASO).ID_ASO;

            where = string.Format(where, products, Configuration.JM_PROD_NAME);
            // The where clause fills {0} in the stored statement, so any other literal braces in
            // that statement would have to be doubled for string.Format.
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("ASL"), where);
        }

        /// <summary>
        /// Chooses the client filter from ClientExportRangeType. All filters by company only. The
        /// report and date ranges take their clients from the RPS rows, and ByAttribute matches a
        /// configured client field. Any other range type returns an empty string.
        /// </summary>
        private string GenerateKLT()
        {
            // Only the company name is compared here, so every client of that company is selected.
            if (Configuration.ClientExportRangeType == ClientExportRangeTypes.All)
            {
                // CompanyName is placed between single quotes as given.
                string where = string.Format("f.Nazwa='{0}'", Configuration.CompanyName);
                return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("KLT"), where);
            }
            else if (Configuration.ClientExportRangeType == ClientExportRangeTypes.OnlyInReport
                || Configuration.ClientExportRangeType == ClientExportRangeTypes.SelectedDate || Configuration.ClientExportRangeType == ClientExportRangeTypes.CurrentDate)
                return this.GenerateKLTWithRPS();
            else if (Configuration.ClientExportRangeType == ClientExportRangeTypes.ByAttribute)
            {
                // For example, field "Pole1" with method Like and value "A%" gives "k.pole1 like
                // 'A%' and f.nazwa='<company>'". Any method other than Like uses "=".
                string where = string.Format("{0} {1} '{2}' and f.nazwa='{3}'", _clientFieldIdent, Configuration.MethodIdentClient == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentClients, Configuration.CompanyName);
                return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("KLT"), where);
            }
            return string.Empty;
        }
        /// <summary>
        /// Collects client ids from the exported RPS documents. This needs _exportedData with an
        /// "RPS" key, otherwise the indexer throws. Every element must be an RPS, otherwise the
        /// cast gives null and reading Header fails.
        /// </summary>
        private string GenerateKLTWithRPS()
        {
            // The leading 0 lets the comma-prefixed ids follow directly, and it keeps the list
            // valid when there are no RPS rows.
            string where = "k.id_kontrahenta in (0{0})", ids = string.Empty;
            foreach (var rps in _exportedData["RPS"])
            {
                // ID_KLT and ID_TYP are read from the same header, so one document decides both
                // the id that is added and the type check.
                string idClient = (rps as JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct.RPS).Header.ID_KLT, idTyp = (rps as JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct.RPS).Header.ID_TYP;
                // Documents of type MS, KMS or MM add only 0 instead of a client. For example, one
                // MM document and one other document with client 15 and payer 7 give
                // "k.id_kontrahenta in (0,0,15,7)".
                if (idTyp == "MS" || idTyp == "KMS" || idTyp == "MM")
                    ids += ",0";
                else
                {
                    // Each non-MS document adds its client and then that client's payer. Repeated
                    // clients are added again, and a zero payer adds 0.
                    ids += "," + idClient;
                    ids += "," + (IdPlatnika(idClient)).ToString();
                }
            }
            where = string.Format(where, ids);
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("KLT"), where);
        }

        /// <summary>
        /// Returns the payer id of one client, or zero. A non-null id that is not all digits
        /// returns zero at once, without a query.
        /// </summary>
        private decimal IdPlatnika(string idst)
        {
            if (idst != null && !idst.All(char.IsDigit))
                return decimal.Zero;
            // A digit-only id such as "42" is placed right after the 0 in the parentheses, giving
            // "in (042)". ISNULL turns a missing payer value into 0.
            string query = string.Format("select ISNULL(ID_PLATNIKA, 0) from KONTRAHENT where ID_KONTRAHENTA in (0{0})", idst);
            decimal id;
            // Any exception from the query or from parsing is absorbed, and the result becomes
            // zero. Building the client list therefore never fails because of this lookup.
            try
            {
                object result = SqlHelper.Instance.GetScalar(query);
                // A null result, such as when no row is found, becomes zero. Otherwise the scalar
                // is read back through its string form.
                id = result != null ? decimal.Parse(result.ToString()) : decimal.Zero;
            }
            catch (Exception)
            {
                id = 0;
            }
            return id;
        }

        /// <summary>
        /// Mirrors GenerateKLT but uses the "KLT2" statement, and the report and date ranges go
        /// through GenerateKLT2WithRPS. Any other range type returns an empty string.
        /// </summary>
        private string GenerateKLT2()
        {
            if (Configuration.ClientExportRangeType == ClientExportRangeTypes.All)
            {
                string where = string.Format("f.Nazwa='{0}'", Configuration.CompanyName);
                return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("KLT2"), where);
            }
            else if (Configuration.ClientExportRangeType == ClientExportRangeTypes.OnlyInReport
                || Configuration.ClientExportRangeType == ClientExportRangeTypes.SelectedDate || Configuration.ClientExportRangeType == ClientExportRangeTypes.CurrentDate)
                return this.GenerateKLT2WithRPS();
            else if (Configuration.ClientExportRangeType == ClientExportRangeTypes.ByAttribute)
            {
                // Builds the same attribute filter as GenerateKLT, using the client field, like or
                // "=", the value in quotes, and the company name.
                string where = string.Format("{0} {1} '{2}' and f.nazwa='{3}'", _clientFieldIdent, Configuration.MethodIdentClient == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentClients, Configuration.CompanyName);
                return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("KLT2"), where);
            }
            return string.Empty;
        }
        /// <summary>
        /// ids stays empty here, so the clause is always "m.id_magazynu in (0)", whatever
        /// _exportedData holds.
        /// </summary>
        private string GenerateKLT2WithRPS()
        {
            string where = "m.id_magazynu in (0{0})", ids = string.Empty;

            where = string.Format(where, ids);
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("KLT2"), where);
        }

        /// <summary>
        /// Builds the RPS filter from two switches. CanExportCompetitionProducts adds an OR on the
        /// competition field, and AllStoreExport drops the store symbol. Dates are formatted as
        /// yyyyMMdd and compared on dh.DataWystawienia, with both ends inclusive.
        /// </summary>
        private string GenerateRPS()
        {
            string where = string.Empty;
            // Without competition products, only documents whose product field matches the
            // configured value are selected.
            if (!Configuration.CanExportCompetitionProducts)
            {
                if (!Configuration.AllStoreExport)
                {
                    // With Separated, ValueIdentProducts is inserted raw inside in(...), so it
                    // must already be a valid SQL list such as 'A','B'. The other methods wrap the
                    // value in single quotes and use like or "=".
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts);
                    else
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts);
                }
                else
                {
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts);
                    else
                        where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts);
                }
            }
            else
            {
                // With competition products, a row also passes when its competition field is not
                // null and not empty, even if the product field does not match.
                if (!Configuration.AllStoreExport)
                {
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} in({5}) or isnull({6},'')<>'')", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} {5} '{6}' or isnull({7},'')<>'')", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                }
                else
                {
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} in({4}) or isnull({5},'')<>'')", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} {4} '{5}' or isnull({6},'')<>'')", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                }
            }
            // The clause is passed with the column name "m.symbol" to WarehouseSelectionResolver,
            // and its result is what fills the statement.
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("RPS"),
                WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(where, "m.symbol"));
        }

        /// <summary>
        /// Uses the same store and product branches as RPS but filters on dm.DataWystawienia. It
        /// has no competition-product branch, and the clause goes into the statement without the
        /// warehouse resolver.
        /// </summary>
        private string GenerateRPS2()
        {
            string where = string.Empty;
            // Without all-store export, the clause is limited to Configuration.StoreSymbol on
            // m.symbol.
            if (!Configuration.AllStoreExport)
            {
                if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dm.DataWystawienia>='{2}' and dm.DataWystawienia<='{3}' and {4} in({5})", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts);
                else
                    where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dm.DataWystawienia>='{2}' and dm.DataWystawienia<='{3}' and  {4} {5} '{6}'", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts);
            }
            else
            {
                if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    where = string.Format("f.nazwa='{0}' and dm.DataWystawienia>='{1}' and dm.DataWystawienia<='{2}' and {3} in({4})", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts);
                else
                    where = string.Format("f.nazwa='{0}' and dm.DataWystawienia>='{1}' and dm.DataWystawienia<='{2}' and  {3} {4} '{5}'", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts);
            }
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("RPS2"), where);
        }

        /// <summary>
        /// Formats the "SELLEBEX" statement with an empty where clause, so {0} becomes empty.
        /// </summary>
        private string GenerateSELLEBEX()
        {
            string where = string.Empty;
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("SELLEBEX"), where);
        }

        /// <summary>
        /// Builds the same store, date and product branches as RPS without competition products, on
        /// dh.DataWystawienia, then passes the clause through the warehouse resolver.
        /// </summary>
        private string GenerateRPK()
        {
            string where = string.Empty;
            if (!Configuration.AllStoreExport)
            {
                // With Separated, the configured value goes raw into in(...). Otherwise it is
                // quoted and compared with like or "=".
                if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts);
                else
                    where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'", Configuration.StoreSymbol, Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts);
            }
            else
            {
                if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                    where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.ValueIdentProducts);
                else
                    where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'", Configuration.CompanyName, _exportSettings.DateFrom.ToString("yyyyMMdd"), _exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts);
            }
            // As with RPS, the resolver's output for "m.symbol" is what fills the stored
            // statement.
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("RPK"),
                WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(where, "m.symbol"));
        }

        /// <summary>
        /// Starts from an empty clause, so any filter comes only from what
        /// WarehouseSelectionResolver returns for "m.symbol".
        /// </summary>
        private string GenerateSMK()
        {
            string where = string.Empty;
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("SMK"),
                WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(where, "m.symbol"));
        }

        /// <summary>
        /// Builds the article filter. Unlike the document kinds it has no date range, and here the
        /// company test comes after the product condition when competition products are off.
        /// </summary>
        private string GenerateASO()
        {

            string where = string.Empty;
            // Without competition products, only articles whose product field matches are
            // selected, with the store condition added unless AllStoreExport is set.
            if (!Configuration.CanExportCompetitionProducts)
            {
                if (!Configuration.AllStoreExport)
                {
                    // For example, field "Pole2" with Separated and value "'X','Y'" gives
                    // "m.symbol='<store>' and a.pole2 in('X','Y') and f.nazwa='<company>'".
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("m.symbol='{0}' and {1} in({2}) and f.nazwa='{3}'", Configuration.StoreSymbol, _productFieldIdent, Configuration.ValueIdentProducts, Configuration.CompanyName);
                    else
                        where = string.Format("m.symbol='{0}' and {1} {2} '{3}' and f.nazwa='{4}'", Configuration.StoreSymbol, _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts, Configuration.CompanyName);
                }
                else
                {
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("{0} in({1}) and f.nazwa='{2}'", _productFieldIdent, Configuration.ValueIdentProducts, Configuration.CompanyName);
                    else
                        where = string.Format("{0} {1} '{2}' and f.nazwa='{3}'", _productFieldIdent, Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "=", Configuration.ValueIdentProducts, Configuration.CompanyName);
                }
            }
            else
            {
                // With competition products, a non-empty competition field is ORed with the
                // product match inside parentheses, so both kinds of articles are exported.
                if (!Configuration.AllStoreExport)
                {
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and ({2} in({3}) or isnull({4},'')<>'' )", Configuration.StoreSymbol, Configuration.CompanyName, _productFieldIdent, Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and ({2} {3} '{4}' or isnull({5},'')<>'' )"
                            , Configuration.StoreSymbol
                            , Configuration.CompanyName
                            , _productFieldIdent
                            , Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "="
                            , Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                }
                else
                {
                    if (Configuration.MethodIdentProducts == MethodsIdentField.Separated)
                        where = string.Format("f.nazwa='{0}' and ({1} in({2}) or isnull({3},'')<>'' )", Configuration.CompanyName, _productFieldIdent, Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    else
                        where = string.Format("f.nazwa='{0}' and ({1} {2} '{3}' or isnull({4},'')<>'')"
                            , Configuration.CompanyName
                            , _productFieldIdent
                            , Configuration.MethodIdentProducts == MethodsIdentField.Like ? "like" : "="
                            , Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                }
            }
            // The clause is passed with "m.symbol" through the warehouse resolver before it fills
            // the ASO statement.
            return string.Format(new XmlQueryReader(Configuration.ConnectorVersion).GetSqlStmt("ASO"),
                WarehouseSelectionResolver.ApplyStoreSelectionToWhereClause(where, "m.symbol"));
        }

        #endregion


        #region Properties
        /// <summary>
        /// Translates the configured product label into a column expression with the alias a
        /// (article), ka (category) or katree (multi-level category). Any label not listed is
        /// returned as given and used as raw SQL.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                // Comparisons are exact and case-sensitive, so "nazwa" would fall through
                // unchanged.
                string field = Configuration.ProductFieldIdent;
                if (field == "Nazwa")
                    return "a.Nazwa";
                else if (field == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (field == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (field == "Wyroznik")
                    return "a.wyroznik";
                else if (field == "Producent")
                    return "a.producent";
                else if (field == "Pole1")
                    return "a.pole1";
                else if (field == "Pole2")
                    return "a.pole2";
                else if (field == "Pole3")
                    return "a.pole3";
                else if (field == "Pole4")
                    return "a.pole4";
                else if (field == "Pole5")
                    return "a.pole5";
                else if (field == "Pole6")
                    return "a.pole6";
                else if (field == "Pole7")
                    return "a.pole7";
                else if (field == "Pole8")
                    return "a.pole8";
                else if (field == "Pole9")
                    return "a.pole9";
                else if (field == "Pole10")
                    return "a.pole10";
                else if (field == "Kategoria Pole1")
                    return "ka.pole1";
                else if (field == "Kategoria Pole2")
                    return "ka.pole2";
                else if (field == "Kategoria Pole3")
                    return "ka.pole3";
                else if (field == "Kategoria Pole4")
                    return "ka.pole4";
                else if (field == "Kategoria Pole5")
                    return "ka.pole5";
                else if (field == "Kategoria Pole6")
                    return "ka.pole6";
                else if (field == "Kategoria Pole7")
                    return "ka.pole7";
                else if (field == "Kategoria Pole8")
                    return "ka.pole8";
                else if (field == "Kategoria Pole9")
                    return "ka.pole9";
                else if (field == "Kategoria Pole10")
                    return "ka.pole10";
                else return field;
            }
        }

        /// <summary>
        /// Translates the configured client label for the ByAttribute filters. Most labels map to
        /// the k alias, but "Producent" maps to a and the category fields map to ka, so those only
        /// resolve if the KLT statement defines those aliases.
        /// </summary>
        private string _clientFieldIdent
        {
            get
            {
                // An unlisted label is returned as given and placed directly before like or "=".
                string field = Configuration.ClientFieldIdent;
                if (field == "Nazwa")
                    return "k.Nazwa";
                else if (field == "Wyroznik")
                    return "k.wyroznik";
                else if (field == "Producent")
                    return "a.producent";
                else if (field == "Pole1")
                    return "k.pole1";
                else if (field == "Pole2")
                    return "k.pole2";
                else if (field == "Pole3")
                    return "k.pole3";
                else if (field == "Pole4")
                    return "k.pole4";
                else if (field == "Pole5")
                    return "k.pole5";
                else if (field == "Pole6")
                    return "k.pole6";
                else if (field == "Pole7")
                    return "k.pole7";
                else if (field == "Pole8")
                    return "k.pole8";
                else if (field == "Pole9")
                    return "k.pole9";
                else if (field == "Pole10")
                    return "k.pole10";
                else if (field == "Kategoria Pole1")
                    return "ka.pole1";
                else if (field == "Kategoria Pole2")
                    return "ka.pole2";
                else if (field == "Kategoria Pole3")
                    return "ka.pole3";
                else if (field == "Kategoria Pole4")
                    return "ka.pole4";
                else if (field == "Kategoria Pole5")
                    return "ka.pole5";
                else if (field == "Kategoria Pole6")
                    return "ka.pole6";
                else if (field == "Kategoria Pole7")
                    return "ka.pole7";
                else if (field == "Kategoria Pole8")
                    return "ka.pole8";
                else if (field == "Kategoria Pole9")
                    return "ka.pole9";
                else if (field == "Kategoria Pole10")
                    return "ka.pole10";
                else return field;
            }
        }
        /// <summary>
        /// Translates the competition-product label used inside isnull(...,'')&lt;&gt;''. Compared
        /// with the product property, it also maps "Indeks_katalogowy" and "Indeks_handlowy". Any
        /// other label is returned as given.
        /// </summary>
        private string _competitionProductsFieldIdent
        {
            get
            {
                // The result is inserted into the RPS and ASO clauses only when
                // CanExportCompetitionProducts is set.
                string field = Configuration.CompetitionProductsFieldIdent;
                if (field == "Nazwa")
                    return "a.Nazwa";
                else if (field == "Indeks_katalogowy")
                    return "a.Indeks_katalogowy";
                else if (field == "Indeks_handlowy")
                    return "a.Indeks_handlowy";
                else if (field == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (field == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (field == "Wyroznik")
                    return "a.wyroznik";
                else if (field == "Producent")
                    return "a.producent";
                else if (field == "Pole1")
                    return "a.pole1";
                else if (field == "Pole2")
                    return "a.pole2";
                else if (field == "Pole3")
                    return "a.pole3";
                else if (field == "Pole4")
                    return "a.pole4";
                else if (field == "Pole5")
                    return "a.pole5";
                else if (field == "Pole6")
                    return "a.pole6";
                else if (field == "Pole7")
                    return "a.pole7";
                else if (field == "Pole8")
                    return "a.pole8";
                else if (field == "Pole9")
                    return "a.pole9";
                else if (field == "Pole10")
                    return "a.pole10";
                else if (field == "Kategoria Pole1")
                    return "ka.pole1";
                else if (field == "Kategoria Pole2")
                    return "ka.pole2";
                else if (field == "Kategoria Pole3")
                    return "ka.pole3";
                else if (field == "Kategoria Pole4")
                    return "ka.pole4";
                else if (field == "Kategoria Pole5")
                    return "ka.pole5";
                else if (field == "Kategoria Pole6")
                    return "ka.pole6";
                else if (field == "Kategoria Pole7")
                    return "ka.pole7";
                else if (field == "Kategoria Pole8")
                    return "ka.pole8";
                else if (field == "Kategoria Pole9")
                    return "ka.pole9";
                else if (field == "Kategoria Pole10")
                    return "ka.pole10";
                else return field;
            }
        }
        #endregion
    }
}
