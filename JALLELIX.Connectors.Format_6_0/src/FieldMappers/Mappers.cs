/*
 * Reads product rows from SQL Server into PRO export records, turns an incoming order document
 * into the internal order type, and builds the SQL text for several export kinds. MapperPRO asks
 * SqlQueryGenerator for the PRO query, runs it and stores the records under the "PRO" key of the
 * export dictionary shared by the caller. SqlQueryGenerator fetches a query template for the
 * configured connector version through XmlQueryReader and fills its {0} placeholder with a WHERE
 * condition built from configuration, export dates and, for customers, the customer ids already
 * gathered under "SAL". In the report-based customer modes the SAL records must therefore be in
 * that dictionary before the customer query is generated. OrderMapper works on the reverse path
 * and does not touch the generator.
 */
namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using JALLELIX.Common.Interfaces;
    using JALLELIX.Common.Types;
    using System.Linq;
    using JALLELIX.Common.Helpers;
    using JALLELIX.Common.Types.Orders;
    using System.Data.Common;
    using JALLELIX.Common.Serialization;
    using JALLELIX.Common.FieldMappersSolutions;
    using JallelixConf = JALLELIX.Common.JallelixConf;

    /// <summary>
    /// Mapper klasa odwzorowywaniu zbiorów produktów
    /// </summary>
    public class MapperPRO : IFieldMapper
    {
        /// <summary>
        /// Ustawienia eksportu.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Metoda odwzorowuje dane importu na standard EBIfileXML i zapisuje je w kolekcji pomocniczej.
        /// </summary>
        /// <param name="exportedData">Kolejka zawierająca pomocnicze rekordy po odwzorowaniu.</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Collects one FileStruct.PRO per row. The list is handed to the dictionary only after
            // all rows are read, so a parse error on any row leaves no PRO entry at all.
            List<object> output = new List<object>();
            #region SQL

            // The constructor that takes only the file kind is enough here, because GeneratePRO
            // reads configuration and never the export dates or the shared dictionary.
            string sqlQuery = new SqlQueryGenerator("PRO").Generate();

            // The using block closes the connection when the method leaves, including when a row
            // fails to parse and the exception ends the mapping.
            using (SqlConnection dbConnection = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(sqlQuery, dbConnection);
                // SqlCommand.CommandTimeout is in seconds, so the configured ServerTimeout is
                // taken as a number of seconds.
                sqlCommand.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                dbConnection.Open();

                // Columns are read by name, so the PRO query template must return IdArtykulu,
                // IndeksKatalogowy, KodKreskowy, NazwaArtykulu, NazwaArtykulu2, SymbolWaluty,
                // CenaNetto, VAT, IdJednostki, NazwaJednostki, Producent, Zablokowany, Stan,
                // RodzajArtykulu and PrzelicznikJednostkiProducenta; a missing column makes the
                // indexer throw.
                SqlDataReader dataReader = sqlCommand.ExecuteReader();

                // HasRows is logged before the loop, so the trace shows an empty result even when
                // no record is built.
                JallelixLogger.Trace("PRO - has rows: " + dataReader.HasRows);

                while (dataReader.Read())
                {
                    // Field rules: a barcode is kept only when it has 8, 13 or 14 characters, so a
                    // 13-character code passes while a 5-character one becomes the fourteen-zero
                    // value. An empty second name repeats the first, an empty currency becomes
                    // PLN, an empty producer takes DefaultManufacturer for both id and name.
                    // ACTIVITY inverts Zablokowany (0 gives 1, any other number 0). Only
                    // "Opakowanie" gives OPAK, everything else STAN. An empty unit converter gives
                    // 1 for both multipliers. The decimal and int parses throw on text that does
                    // not parse, which ends the whole mapping.
                    FileStruct.PRO record = new FileStruct.PRO()
                    {
                        BRANCH_ID = JallelixConf.Configuration.StoreSymbol,
                        PRODUCT_ID = dataReader["IdArtykulu"].ToString(),
                        PRODUCER_PRODUCT_ID = dataReader["IndeksKatalogowy"].ToString(),
                        EAN = (dataReader["KodKreskowy"].ToString().Length == 8 || dataReader["KodKreskowy"].ToString().Length == 13 ||
                            dataReader["KodKreskowy"].ToString().Length == 14)
                            ? dataReader["KodKreskowy"].ToString() : "00000000000000",
                        PRODUCT_NAME_1 = dataReader["NazwaArtykulu"].ToString(),
                        PRODUCT_NAME_2 = dataReader["NazwaArtykulu2"].ToString() == string.Empty ? dataReader["NazwaArtykulu"].ToString() : dataReader["NazwaArtykulu2"].ToString(),
                        CURRENCY_ID = dataReader["SymbolWaluty"].ToString() == string.Empty ? "PLN" : dataReader["SymbolWaluty"].ToString(),
                        NET_PRICE = decimal.Parse(dataReader["CenaNetto"].ToString()),
                        VAT = decimal.Parse(dataReader["VAT"].ToString()),
                        MEASURE_UNIT_ID = dataReader["IdJednostki"].ToString(),
                        MEASURE_UNIT = dataReader["NazwaJednostki"].ToString(),
                        PRODUCER_ID = dataReader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : dataReader["Producent"].ToString(),
                        PRODUCER_NAME = dataReader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : dataReader["Producent"].ToString(),
                        ACTIVITY = int.Parse(dataReader["Zablokowany"].ToString()) == 0 ? 1 : 0,
                        STAN_PP = decimal.Parse(dataReader["Stan"].ToString()),
                        ID_TYP = dataReader["RodzajArtykulu"].ToString() == "Opakowanie" ? "OPAK" : "STAN",
                        MULTIPLIER = decimal.Parse(dataReader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : dataReader["PrzelicznikJednostkiProducenta"].ToString()),
                        MULTIPLIER_VOL = decimal.Parse(dataReader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : dataReader["PrzelicznikJednostkiProducenta"].ToString())
                    };
                    output.Add(record);
                }

                // The reader is closed before the count is logged; the connection itself stays
                // open until the using block ends.
                dataReader.Close();

                JallelixLogger.Trace("PRO - rows number: " + output.Count.ToString());

                // When the dictionary already holds a "PRO" entry, it is kept and the list read
                // here is dropped, so calling the method twice does not add records.
                if (!exportedData.ContainsKey("PRO"))
                {
                    exportedData.Add("PRO", output);
                }

            }

            #endregion
        }

        /// <summary>
        /// Zwraca przelicznik jednostki produktowej dla podanego artykułu
        /// </summary>
        /// <param name="idArtykulu">ID artykułu</param>
        /// <returns></returns>
        private decimal PrzelicznikProd(string idArtykulu)
        {
            // Parsing to long first means only digits, with an optional sign, reach the query
            // text; any id that does not parse gives the neutral converter 1 without touching the
            // database.
            long idArtykuluLiczba;
            if (!long.TryParse(idArtykulu, out idArtykuluLiczba))
                return 1;
            // The unit name from configuration is passed through SqlEscape because it sits inside
            // quotes; TOP 1 picks one row when several units of the article share that name.
            string sqlJednostka = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArtykuluLiczba, SqlQueryGenerator.SqlEscape(JallelixConf.Configuration.JM_PROD_NAME));
            decimal przelicznikProd = 1;
            // Any exception, from the query or from parsing its result, falls back to 1, so the
            // caller always gets a usable converter.
            try
            {
                przelicznikProd = decimal.Parse(SqlHelper.Instance.GetScalar(sqlJednostka).ToString());
            }
            catch (Exception)
            {
                przelicznikProd = 1;
            }
            return przelicznikProd;
        }

        /// <summary>
        /// Ustawienia eksportu.
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            // Write-only property; the value is only kept in _exportSettings.
            set
            {
                _exportSettings = value;
            }
        }
    }

    /// <summary>
    /// Converts an order received as a flat list of deserialized objects into a ZamowienieType with
    /// one header and one line per ordered item.
    /// </summary>
    public class OrderMapper : JALLELIX.Common.Interfaces.IOrderMapper
    {
        /// <summary>
        /// Parse errors on the customer id or any product id end the mapping with an exception and
        /// no partial order is returned; only a non-numeric employee id is tolerated.
        /// </summary>
        public JALLELIX.Common.Types.Orders.ZamowienieType MapOrderFields(List<object> orderData)
        {
            // Builds the typed order document from the flat list, with ORD_NAG as header type and
            // ORD_POZ as item type.
            JALLELIX.Connectors.Format_6_0.FileStruct.ORD order = JallelixDeserializer<FileStruct.ORD>.ConvertDataToDocument<FileStruct.ORD_NAG, FileStruct.ORD_POZ>(orderData);

            JALLELIX.Common.Types.Orders.ZamowienieType zam = new JALLELIX.Common.Types.Orders.ZamowienieType();

            #region Naglowek

            // long.Parse throws on a null, non-numeric or out-of-range customer id.
            zam.Naglowek.IdKontrahenta = long.Parse(order.Header.CUSTOMER_ID);
            // Orders are always taken as computed from net prices and as coming from a customer.
            zam.Naglowek.ObliczanieOd = ObliczanieType.OdNetto;
            zam.Naglowek.TypZamowienia = JALLELIX.Common.Types.Orders.TypZamowieniaType.OdOdbiorcy;
            zam.Naglowek.Data = order.Header.ORDER_DATE;
            zam.Naglowek.DataRealizacji = order.Header.DELIVERY_DATE;
            // The purchase order text is written to both the order number and the customer's
            // number.
            zam.Naglowek.Numer = order.Header.PURCHASE_ORDER;
            zam.Naglowek.NumerKlienta = order.Header.PURCHASE_ORDER;
            // String concatenation turns null names into empty text, so with no names at all the
            // result is a single space.
            zam.Naglowek.InformacjeDodatkowe = order.Header.FIRST_NAME_EMP + " " + order.Header.LAST_NAME_EMP;
            // A missing employee id is set to "0" on the incoming header itself, so it parses to 0
            // instead of failing; an empty string still gives FormatException below.
            if (order.Header.EMPLOYEE_ID == null)
                order.Header.EMPLOYEE_ID = "0";
            try
            {
                // A non-numeric employee id is caught and logged, and the order goes on, with
                // IdPracownika left at its default. Only FormatException is caught: a value too
                // large for int throws OverflowException and ends the mapping.
                zam.Naglowek.IdPracownika = System.Int32.Parse(order.Header.EMPLOYEE_ID);
            }
            catch (FormatException)
            {
                // string.Format with no arguments returns the text as it is; only the log entry is
                // written and the order keeps going.
                string message = string.Format("Błąd ID_PRAC, wymagana wartość numeryczna.");
                JallelixLogger.Info(message);
            }

            // Comments are copied as they are, null included.
            zam.Naglowek.Uwagi = order.Header.COMMENTS;

            #endregion

            // Items are added in the order they come from the document; an order with no items
            // gives a header with no lines.
            foreach (FileStruct.ORD_POZ orderPoz in order.Items)
            {
                JALLELIX.Common.Types.Orders.PozycjaType poz = new JALLELIX.Common.Types.Orders.PozycjaType();
                // As with the customer id, a product id that is not a valid long throws and stops
                // the whole order.
                poz.IdArtykulu = long.Parse(orderPoz.PRODUCT_ID);
                poz.NazwaArtykulu = orderPoz.PRODUCT_NAME;
                // The unit comes by its short name and is mapped to its id in company 1.
                poz.IdJednostki = UnitMappers_ID_JED.MapujJednostki("1", orderPoz.MEASURE_UNIT_ID).ToString();
                // The quantity is copied without any unit conversion, though the unit itself is
                // remapped above.
                poz.Ilosc = orderPoz.QUANTITY;

                zam.Pozycje.Add(poz);
            }

            return zam;
        }
    }

    /// <summary>
    /// Builds the SQL text for an export kind from a template and configuration. Each constructor
    /// fills different state: SAL and RPK read _exportSettings dates, and CUS in the report-based
    /// modes reads _exportedData["SAL"], so the constructor must match the kind or those reads
    /// throw on a null field.
    /// </summary>
    internal class SqlQueryGenerator
    {
        /// <summary>
        /// Parametr funkcji decydujący o zapytaniu SQL
        /// </summary>
        private string _fileKind;

        /// <summary>
        /// Ustawienia eksportu.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Kolekcja z danymi eksportu sporządzana przez pozostałe dekoratory
        /// </summary>
        private Dictionary<string, List<object>> _exportedData;

        /// <summary>
        /// Leaves both _exportSettings and _exportedData null; good only for kinds that read
        /// neither, such as PRO or CUS in All and ByAttribute modes.
        /// </summary>
        public SqlQueryGenerator(string fileKind)
        {
            this._fileKind = fileKind;
        }

        /// <summary>
        /// Supplies the date range that SAL, RPK and RPS2 put into their WHERE conditions.
        /// </summary>
        public SqlQueryGenerator(ExportSettingsType exportSettings, string fileKind)
        {
            this._exportSettings = exportSettings;
            this._fileKind = fileKind;
        }

        /// <summary>
        /// Keeps a reference to the caller's dictionary, not a copy, so SAL records added to it
        /// after construction are still seen when the query is generated.
        /// </summary>
        public SqlQueryGenerator(ref Dictionary<string, List<object>> exportedData, string fileKind)
        {
            this._exportedData = exportedData;
            this._fileKind = fileKind;
        }

        /// <summary>
        /// Podwaja apostrofy w wartości wstawianej do literału SQL.
        /// </summary>
        /// <param name="value">Wartość tekstowa</param>
        /// <returns>Wartość bezpieczna do umieszczenia między apostrofami</returns>
        internal static string SqlEscape(string value)
        {
            // Doubles each apostrophe so a value stays inside its quoted literal: A'B becomes
            // A''B. Null stays null, and string.Format later writes it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Metoda generuje zapytanie SQL na podstawie typu pliku eksportu.
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        public string Generate()
        {
            // Any kind other than PRO, SAL, CUS or RPK gives an empty query. Other generators in
            // this class are not reached from Generate.
            string sqlQuery = string.Empty;

            // The kind is matched exactly and case-sensitively, so "pro" falls through to the
            // empty query.
            if (this._fileKind == "PRO")
                sqlQuery = GeneratePRO();
            else if (_fileKind == "SAL")
                sqlQuery = GenerateSAL();
            else if (_fileKind == "CUS")
                sqlQuery = GenerateCUS();
            else if (_fileKind == "RPK")
                sqlQuery = GenerateRPK();

            // The query is logged even when it is empty, which shows an unknown kind in the trace.
            JallelixLogger.Trace(_fileKind + " - SQL query:\r\n" + sqlQuery);

            return sqlQuery;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików KLT
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateCUS()
        {
            // The customer range type chooses one of three filters; a range type matched by no
            // branch gives an empty query.
            if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.All)
            {
                // Every template is filled with string.Format, so any literal brace inside it must
                // be doubled, or the formatting throws.
                string queryCustomers = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("CUS");
                // In All mode customers are filtered by company name alone, as f.Nazwa='A''B' for
                // a company named A'B.
                string queryFormatted = string.Format(queryCustomers, string.Format("f.Nazwa='{0}'", SqlEscape(JallelixConf.Configuration.CompanyName)));
                return queryFormatted;
            }
            else if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.OnlyInReport
                || JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.SelectedDate || JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.CurrentDate)
            {
                // These three modes export only customers that appear in the sales data, so SAL
                // must be gathered before this call.
                return GenerateKLTWithRPS();
            }
            else if (JallelixConf.Configuration.ClientExportRangeType == JallelixConf.ClientExportRangeTypes.ByAttribute)
            {
                // The value goes through SqlEscape, but the column expression from
                // _clientFieldIdent is inserted unquoted, so it must be valid SQL by itself.
                string queryCustomers = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion)
                                                .GetSqlStmt("CUS");

                // Filtered mode compares the chosen customer field with the configured value using
                // = or LIKE. Every method other than Equal, including Separated, uses LIKE.
                string queryFormatted = string.Format(
                        queryCustomers,
                        string.Format("{0} {1} '{2}' and f.nazwa='{3}'",
                            _clientFieldIdent,
                            (JallelixConf.Configuration.MethodIdentClient == JallelixConf.MethodsIdentField.Equal) ? "=" : "like",
                            SqlEscape(JallelixConf.Configuration.ValueIdentClients), SqlEscape(JallelixConf.Configuration.CompanyName))
                        );
                return queryFormatted;
            }
            // Reached only for a range type none of the branches above name.
            return string.Empty;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików KLT
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateKLTWithRPS()
        {
            // Uses the same CUS template as the other modes, only with an id list as its
            // condition.
            string queryCustomers = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("CUS");

            // The leading 0 keeps the IN list valid when no sales are present: with no ids it
            // reads in (0), and ids are appended each with its own comma.
            string where = "k.id_kontrahenta in (0{0})";

            string idst = string.Empty;
            // Indexing throws KeyNotFoundException when no "SAL" entry exists, and every item
            // there is expected to be a FileStruct.SAL.
            foreach (var item in _exportedData["SAL"])
            {
                string customerIdText = string.Empty;

                customerIdText = (item as FileStruct.SAL).Header.CUSTOMER_ID;
                long customerId;
                // Customer ids that do not parse as long are skipped, so they add neither the
                // customer nor a payer.
                if (!long.TryParse(customerIdText, out customerId))
                    continue;
                // Each sale adds the customer and its payer. Customers 12 and 15 with payers 7 and
                // 15 give in (0,12,7,15,15); repeated ids do no harm in an IN list.
                idst += "," + customerId.ToString();
                // A customer whose payer cannot be read adds 0, which the list already holds.
                idst += "," + this.IdPlatnika(customerIdText).ToString();
            }

            // The id list fills the where text, and that text fills the template's {0}.
            string queryFormatted = string.Format(queryCustomers, string.Format(where, idst));

            return queryFormatted;
        }

        /// <summary>
        /// Odtwarza Id_platnika z raportu sprzedazy
        /// </summary>
        /// <param name="idst"></param>
        /// <returns></returns>
        private decimal IdPlatnika(string idst)
        {
            // The id is appended right after the 0 with no comma, so customer 12 gives in (012),
            // which SQL reads as the number 12.
            string q = string.Format("select ID_PLATNIKA,',' from KONTRAHENT where ID_KONTRAHENTA in (0{0})", idst);
            decimal platnikId;
            platnikId = 0;
            // Any exception, from the query or from parsing its result, gives payer 0.
            try
            {
                platnikId = decimal.Parse(SqlHelper.Instance.GetScalar(q).ToString());
            }
            catch (Exception)
            {
                platnikId = 0;
            }
            return platnikId;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików transakcji sprzedażowych.
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateSAL()
        {
            // Four combinations are handled: with or without competitor products, and one store or
            // all stores. Each also splits on the product match method.
            string where = string.Empty;
            // Without competitor products, rows must match the product filter; with them, a row
            // also passes when the competitor field is non-empty.
            if (!JallelixConf.Configuration.CanExportCompetitionProducts)
            {
                // Only single-store export adds the m.symbol condition on the configured store
                // symbol.
                if (!JallelixConf.Configuration.AllStoreExport)
                {
                    // For Separated, ValueIdentProducts is inserted raw between the parentheses, so it
                    // must already be a valid SQL list with its own quotes, such as 'A','B'.
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and {4} in({5})",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                        this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts);
                    }
                    else
                    {
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'",
                      SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                      this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"),
                      _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts));
                    }
                }
                else
                {
                    // Same as the branch above without the store filter.
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and {3} in({4})",
                        SqlEscape(JallelixConf.Configuration.CompanyName),
                        this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts);
                    }
                    else
                    {
                        where =
                        string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'",
                        SqlEscape(JallelixConf.Configuration.CompanyName), this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts));
                    }
                }
            }
            else
            {
                // The competitor condition isnull(field,'')<>'' is joined to the product filter
                // with OR inside parentheses, so the store, company and date conditions still
                // apply to competitor rows.
                if (!JallelixConf.Configuration.AllStoreExport)
                {
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} in({5}) or isnull({6},'')<>'')",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                        this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    }
                    else
                    {
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} {5} '{6}' or isnull({7},'')<>'')",
                      SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                      this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"),
                      _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                    }
                }
                else
                {
                    // All stores with competitor products: company and dates stay, and either the
                    // product filter or a non-empty competitor field lets a row through.
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} in({4}) or isnull({5},'')<>'')",
                        SqlEscape(JallelixConf.Configuration.CompanyName),
                        this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    }
                    else
                    {
                        where =
                        string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} {4} '{5}' or isnull({6},'')<>'')",
                        SqlEscape(JallelixConf.Configuration.CompanyName), this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                    }
                }
            }

            // The SAL template must carry a {0} placeholder for the where text built above.
            string querySales = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("SAL");
            string formattedQuery = string.Format(querySales, where);

            return formattedQuery;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików reprezentacji - wspomaogane przez Filtr Handlowców
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateRPS2()
        {

            // Unlike GenerateSAL, this has no Separated case and wraps the configured value in %
            // on both sides, so LIKE matches it anywhere in the field.
            string where = string.Empty;
            if (!JallelixConf.Configuration.CanExportCompetitionProducts)
            {
                if (!JallelixConf.Configuration.AllStoreExport)
                {
                    where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '%{6}%'",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                        this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"),
                        _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts));
                }
                else
                {
                    where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '%{5}%'",
                        SqlEscape(JallelixConf.Configuration.CompanyName), this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts));
                }
            }
            else
            {
                // In the all-store competitor branch below the value is written without the %
                // signs.
                if (!JallelixConf.Configuration.AllStoreExport)
                {
                    where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  ({4} {5} '%{6}%' or isnull({7},'')<>'')",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                        this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"),
                        _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
                else
                {
                    where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  ({3} {4} '{5}' or isnull({6},'')<>'')",
                        SqlEscape(JallelixConf.Configuration.CompanyName), this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
            }

            // Uses the RPS2 template.
            string queryStock = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("RPS2");

            string formattedQuery = string.Format(queryStock, where);

            return formattedQuery;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików reprezentacji.
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateSELLEBEX()
        {
            // The where text stays empty, so the template's {0} is replaced by nothing and any
            // filtering must be in the template itself.
            string where = string.Empty;

            // Uses the SELLEBEX template.
            string queryStock = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("SELLEBEX");

            string formattedQuery = string.Format(queryStock, where);

            return formattedQuery;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików reprezentacji.
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateRPK()
        {
            // Store filter, company and inclusive date range are built as in GenerateSAL without
            // competitor products.
            string where = string.Empty;

            // RPK has no competitor-product variant, and Separated is not handled: it falls back to LIKE.
            if (!JallelixConf.Configuration.AllStoreExport)
            {
                where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and dh.DataWystawienia>='{2}' and dh.DataWystawienia<='{3}' and  {4} {5} '{6}'",
                    SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName),
                    this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"),
                    _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts));
            }
            else
            {
                where = string.Format("f.nazwa='{0}' and dh.DataWystawienia>='{1}' and dh.DataWystawienia<='{2}' and  {3} {4} '{5}'",
                    SqlEscape(JallelixConf.Configuration.CompanyName), this._exportSettings.DateFrom.ToString("yyyyMMdd"), this._exportSettings.DateTo.ToString("yyyyMMdd"), _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts));
            }

            // Uses the RPK template, which needs the dates from the settings constructor.
            string queryStock = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("RPK");

            string formattedQuery = string.Format(queryStock, where);

            return formattedQuery;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików reprezentacji.
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GenerateSMK()
        {
            // As in GenerateSELLEBEX, an empty condition is put into the template.
            string where = string.Empty;

            // Uses the SMK template.
            string queryStock = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("SMK");

            string formattedQuery = string.Format(queryStock, where);

            return formattedQuery;
        }

        /// <summary>
        /// Generuje zapytanie SQL dla plików standardu produktów.
        /// </summary>
        /// <returns>Treść zapytania SQL</returns>
        private string GeneratePRO()
        {
            // Same four-way split as GenerateSAL, but without any date range, since the product
            // list does not depend on the export period.
            string where = string.Empty;

            if (!JallelixConf.Configuration.CanExportCompetitionProducts)
            {
                if (!JallelixConf.Configuration.AllStoreExport)
                {
                    // For Separated the configured value is placed unescaped between the
                    // parentheses and must already be a quoted SQL list.
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("m.symbol='{0}' and {1} in({2}) and f.nazwa='{3}'",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), _productFieldIdent
                        , JallelixConf.Configuration.ValueIdentProducts, SqlEscape(JallelixConf.Configuration.CompanyName));
                    }
                    else
                        where = string.Format("m.symbol='{0}' and {1} {2} '{3}' and f.nazwa='{4}'",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), _productFieldIdent,
                        (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like",
                        SqlEscape(JallelixConf.Configuration.ValueIdentProducts), SqlEscape(JallelixConf.Configuration.CompanyName));
                }
                else
                {
                    // All stores: only the product filter and the company name remain.
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("{0} in({1}) and f.nazwa='{2}'",
                        _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts, SqlEscape(JallelixConf.Configuration.CompanyName));
                    }
                    else
                        where = string.Format("{0} {1} '{2}' and f.nazwa='{3}'",
                        _productFieldIdent, (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal)
                                ? "=" : "like", SqlEscape(JallelixConf.Configuration.ValueIdentProducts), SqlEscape(JallelixConf.Configuration.CompanyName));
                }
            }
            else
            {
                // Competitor products pass when their competitor field is non-empty, even if they
                // fail the product filter.
                if (!JallelixConf.Configuration.AllStoreExport)
                {
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and ({2} in({3}) or isnull({4},'')<>'' )",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName)
                        , _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    }
                    else
                        where = string.Format("m.symbol='{0}' and f.nazwa='{1}' and ({2} {3} '{4}' or isnull({5},'')<>'' )",
                        SqlEscape(JallelixConf.Configuration.StoreSymbol), SqlEscape(JallelixConf.Configuration.CompanyName), _productFieldIdent,
                        (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like",
                        SqlEscape(JallelixConf.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
                else
                {
                    // All stores with competitor products: company name plus product filter OR
                    // non-empty competitor field.
                    if (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated)
                    {
                        where = string.Format("f.nazwa='{0}' and ({1} in({2}) or isnull({3},'')<>'' )",
                        SqlEscape(JallelixConf.Configuration.CompanyName)
                        , _productFieldIdent, JallelixConf.Configuration.ValueIdentProducts, _competitionProductsFieldIdent);
                    }
                    else
                        where = string.Format("f.nazwa='{0}' and ({1} {2} '{3}' or isnull({4},'')<>'')",
                        SqlEscape(JallelixConf.Configuration.CompanyName), _productFieldIdent,
                        (JallelixConf.Configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal) ? "=" : "like",
                        SqlEscape(JallelixConf.Configuration.ValueIdentProducts), _competitionProductsFieldIdent);
                }
            }

            // The PRO template receives the condition through its {0} placeholder.
            string query = new XmlQueryReader(JallelixConf.Configuration.ConnectorVersion).GetSqlStmt("PRO");
            string formattedQuery = string.Format(query, where);

            return formattedQuery;
        }

        /// <summary>
        /// Identyfikator do zapytania SQL pola artykułu na podstawie konfiguracji.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                // Maps a configured display name to a column expression, with ka for category,
                // katree for multilevel category and a for article. Matching is exact and
                // case-sensitive: Pole3 gives a.pole3, while pole3 or any other text is returned
                // unchanged and used as raw SQL.
                string productFieldIdent = JallelixConf.Configuration.ProductFieldIdent;
                if (productFieldIdent == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (productFieldIdent == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (productFieldIdent == "Wyroznik")
                    return "a.wyroznik";
                else if (productFieldIdent == "Producent")
                    return "a.producent";
                else if (productFieldIdent == "Pole1")
                    return "a.pole1";
                else if (productFieldIdent == "Pole2")
                    return "a.pole2";
                else if (productFieldIdent == "Pole3")
                    return "a.pole3";
                else if (productFieldIdent == "Pole4")
                    return "a.pole4";
                else if (productFieldIdent == "Pole5")
                    return "a.pole5";
                else if (productFieldIdent == "Pole6")
                    return "a.pole6";
                else if (productFieldIdent == "Pole7")
                    return "a.pole7";
                else if (productFieldIdent == "Pole8")
                    return "a.pole8";
                else if (productFieldIdent == "Pole9")
                    return "a.pole9";
                else if (productFieldIdent == "Pole10")
                    return "a.pole10";
                else
                    return productFieldIdent;
            }
        }

        /// <summary>
        /// Identyfikator do zapytania SQL pola klienta na podstawie konfiguracji.
        /// </summary>
        private string _clientFieldIdent
        {
            get
            {
                // Client names map to k for customer columns and ka for category columns, so
                // Kategoria Pole2 gives ka.pole2. Any other text is returned as it is and used
                // directly as a column expression.
                string clientFieldIdent = JallelixConf.Configuration.ClientFieldIdent;
                if (clientFieldIdent == "Nazwa")
                    return "k.Nazwa";
                else if (clientFieldIdent == "Wyroznik")
                    return "k.wyroznik";
                else if (clientFieldIdent == "Pole1")
                    return "k.pole1";
                else if (clientFieldIdent == "Pole2")
                    return "k.pole2";
                else if (clientFieldIdent == "Pole3")
                    return "k.pole3";
                else if (clientFieldIdent == "Pole4")
                    return "k.pole4";
                else if (clientFieldIdent == "Pole5")
                    return "k.pole5";
                else if (clientFieldIdent == "Pole6")
                    return "k.pole6";
                else if (clientFieldIdent == "Pole7")
                    return "k.pole7";
                else if (clientFieldIdent == "Pole8")
                    return "k.pole8";
                else if (clientFieldIdent == "Pole9")
                    return "k.pole9";
                else if (clientFieldIdent == "Pole10")
                    return "k.pole10";
                else if (clientFieldIdent == "Kategoria Pole1")
                    return "ka.pole1";
                else if (clientFieldIdent == "Kategoria Pole2")
                    return "ka.pole2";
                else if (clientFieldIdent == "Kategoria Pole3")
                    return "ka.pole3";
                else if (clientFieldIdent == "Kategoria Pole4")
                    return "ka.pole4";
                else if (clientFieldIdent == "Kategoria Pole5")
                    return "ka.pole5";
                else if (clientFieldIdent == "Kategoria Pole6")
                    return "ka.pole6";
                else if (clientFieldIdent == "Kategoria Pole7")
                    return "ka.pole7";
                else if (clientFieldIdent == "Kategoria Pole8")
                    return "ka.pole8";
                else if (clientFieldIdent == "Kategoria Pole9")
                    return "ka.pole9";
                else if (clientFieldIdent == "Kategoria Pole10")
                    return "ka.pole10";
                else
                    return clientFieldIdent;
            }
        }

        /// <summary>
        /// Identyfikator do zapytania SQL pola produktu konkurencyjnego na podstawie konfiguracji.
        /// </summary>
        private string _competitionProductsFieldIdent
        {
            get
            {
                // Covers both article fields (a), including Nazwa and the two index columns, and
                // category fields (ka, katree). The result is used inside isnull(...,''), so
                // unmatched text passes through and must be a valid column expression.
                string competitionProductsFieldIdent = JallelixConf.Configuration.CompetitionProductsFieldIdent;
                if (competitionProductsFieldIdent == "Nazwa")
                    return "a.Nazwa";
                else if (competitionProductsFieldIdent == "Indeks_katalogowy")
                    return "a.Indeks_katalogowy";
                else if (competitionProductsFieldIdent == "Indeks_handlowy")
                    return "a.Indeks_handlowy";
                else if (competitionProductsFieldIdent == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (competitionProductsFieldIdent == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (competitionProductsFieldIdent == "Wyroznik")
                    return "a.wyroznik";
                else if (competitionProductsFieldIdent == "Producent")
                    return "a.producent";
                else if (competitionProductsFieldIdent == "Pole1")
                    return "a.pole1";
                else if (competitionProductsFieldIdent == "Pole2")
                    return "a.pole2";
                else if (competitionProductsFieldIdent == "Pole3")
                    return "a.pole3";
                else if (competitionProductsFieldIdent == "Pole4")
                    return "a.pole4";
                else if (competitionProductsFieldIdent == "Pole5")
                    return "a.pole5";
                else if (competitionProductsFieldIdent == "Pole6")
                    return "a.pole6";
                else if (competitionProductsFieldIdent == "Pole7")
                    return "a.pole7";
                else if (competitionProductsFieldIdent == "Pole8")
                    return "a.pole8";
                else if (competitionProductsFieldIdent == "Pole9")
                    return "a.pole9";
                else if (competitionProductsFieldIdent == "Pole10")
                    return "a.pole10";
                else if (competitionProductsFieldIdent == "Kategoria Pole1")
                    return "ka.pole1";
                else if (competitionProductsFieldIdent == "Kategoria Pole2")
                    return "ka.pole2";
                else if (competitionProductsFieldIdent == "Kategoria Pole3")
                    return "ka.pole3";
                else if (competitionProductsFieldIdent == "Kategoria Pole4")
                    return "ka.pole4";
                else if (competitionProductsFieldIdent == "Kategoria Pole5")
                    return "ka.pole5";
                else if (competitionProductsFieldIdent == "Kategoria Pole6")
                    return "ka.pole6";
                else if (competitionProductsFieldIdent == "Kategoria Pole7")
                    return "ka.pole7";
                else if (competitionProductsFieldIdent == "Kategoria Pole8")
                    return "ka.pole8";
                else if (competitionProductsFieldIdent == "Kategoria Pole9")
                    return "ka.pole9";
                else if (competitionProductsFieldIdent == "Kategoria Pole10")
                    return "ka.pole10";
                else
                    return competitionProductsFieldIdent;
            }
        }
    }
}
