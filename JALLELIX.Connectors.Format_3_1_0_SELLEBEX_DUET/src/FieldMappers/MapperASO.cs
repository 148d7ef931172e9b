/*
 * Reads article rows from the database with the statement generated for "ASO" and turns each row
 * into an ASO record. Empty currency, manufacturer and conversion values get defaults, and the
 * store symbol comes either from configuration or from the row. The records go into the shared
 * export dictionary under "ASO" unless that key is already there. PrzelicznikProd separately looks
 * up a unit conversion factor for one article and falls back to 1. ExportSettings only stores the
 * value it is given.
 */
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Misc;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FieldMappers
{
    /// <summary>
    /// The caller passes the shared export dictionary to MapJallelixFields, and this mapper adds
    /// one list of ASO objects to it.
    /// </summary>
    public class MapperASO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        #region IFieldMapper Members

        /// <summary>
        /// Opens its own connection from the configured connection string. A parse failure in any
        /// row throws out of the call before anything is added to exportedData, so a single bad row
        /// stops the whole ASO export.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> data = new List<object>();
            var sqlGenerator = new SqlQueryGenerator("ASO");
            string sqlStmt = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sqlStmt, conn);
                cmd.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                conn.Open();

                // The reader is closed explicitly below, and the connection is released when the
                // using block ends.
                SqlDataReader reader = cmd.ExecuteReader();
                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows);

                while (reader.Read())
                {
                    // Barcodes of length 8, 13 or 14 pass through, and any other length, for
                    // example a 12-character code, is replaced by the fixed 14-character filler.
                    // An empty currency becomes PLN. An empty manufacturer takes
                    // DefaultManufacturer for both id and name. An empty conversion factor becomes
                    // 1. CenaNetto, VAT, Stan and the factor go through decimal.Parse and
                    // Zablokowany through int.Parse, so an empty or non-numeric value in any of
                    // them throws.
                    ASO aso = new ASO
                    {
                        ID_MAG = JallelixConf.Configuration.StoreSymbolAlternative == null || JallelixConf.Configuration.StoreSymbolAlternative == string.Empty ? (JallelixConf.Configuration.StoreSymbol == null || JallelixConf.Configuration.StoreSymbol == string.Empty ? JallelixConf.Configuration.StoreSymbol : reader["SymbolMagazynu"].ToString()) : JallelixConf.Configuration.StoreSymbolAlternative,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        NR_FAB = reader["IndeksKatalogowy"].ToString(),
                        EAN = reader["KodKreskowy"].ToString().Length == 8 || reader["KodKreskowy"].ToString().Length == 13 || reader["KodKreskowy"].ToString().Length == 14
                            ? reader["KodKreskowy"].ToString()
                            : "00000000000000",
                        NAZWA = reader["NazwaArtykulu"].ToString(),
                        SKROT = reader["NazwaArtykulu"].ToString(),
                        ID_WALUTA = reader["SymbolWaluty"].ToString() == string.Empty ? "PLN" : reader["SymbolWaluty"].ToString(),
                        CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString()),
                        VAT = decimal.Parse(reader["VAT"].ToString()),
                        ID_JED = reader["IdJednostki"].ToString(),
                        NAZWA_JED = reader["NazwaJednostki"].ToString(),
                        ID_PROD = reader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : reader["Producent"].ToString(),
                        NAZWA_PROD = reader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : reader["Producent"].ToString(),
                        ST_MOB = int.Parse(reader["Zablokowany"].ToString()),
                        STAN_PP = decimal.Parse(reader["Stan"].ToString()),
                        PRZELICZNIK = decimal.Parse(reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : reader["PrzelicznikJednostkiProducenta"].ToString()),
                        
                    };
                    // The store symbol from the initializer is recalculated here. An alternative
                    // symbol always wins. Without one, a single-store export uses StoreSymbol and
                    // falls back to the row's store when that is empty. An all-store export uses
                    // the row's store and falls back to StoreSymbol when that is empty.
                    if (JallelixConf.Configuration.AllStoreExport == false)
                        aso.ID_MAG = JallelixConf.Configuration.StoreSymbolAlternative == null || JallelixConf.Configuration.StoreSymbolAlternative == string.Empty ? (JallelixConf.Configuration.StoreSymbol == null || JallelixConf.Configuration.StoreSymbol == string.Empty ? reader["SymbolMagazynu"].ToString() : JallelixConf.Configuration.StoreSymbol) : JallelixConf.Configuration.StoreSymbolAlternative;
                    else 
                    {
                        // Example with no alternative symbol: a row whose store is "M2" keeps
                        // "M2", and a row with an empty store gets the configured StoreSymbol.
                        aso.ID_MAG = JallelixConf.Configuration.StoreSymbolAlternative == null || JallelixConf.Configuration.StoreSymbolAlternative == string.Empty ? (reader["SymbolMagazynu"].ToString() == null || reader["SymbolMagazynu"].ToString() == string.Empty ? JallelixConf.Configuration.StoreSymbol : reader["SymbolMagazynu"].ToString()) : JallelixConf.Configuration.StoreSymbolAlternative;
                    }

                    data.Add(aso);
                }

                reader.Close();

                // The logged count equals the number of rows read, one ASO per row.
                JallelixLogger.Trace("ASO - rows number: " + data.Count);


                // If "ASO" is already in the dictionary, that list stays and the rows just read
                // are dropped.
                if (!exportedData.ContainsKey("ASO"))
                    exportedData.Add("ASO", data);
            }
        }

        /// <summary>
        /// Returns the factor of the article's unit named JM_PROD_NAME. A non-numeric id gives 1
        /// without any query. Because the query runs inside the try, a query error or a result that
        /// decimal.Parse rejects also gives 1.
        /// </summary>
        private decimal PrzelicznikProd(string idArtykulu)
        {
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt))
                return 1;

            string jmProdName = JallelixConf.Configuration.JM_PROD_NAME;
            // Single quotes in the unit name are doubled so that the name stays one SQL string
            // literal. The id is written as the already parsed number.
            string sqlStmt = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArt, jmProdName == null ? null : jmProdName.Replace("'", "''"));

            decimal przelicznikProd = 1;
            try
            {
                przelicznikProd = decimal.Parse(SqlHelper.Instance.GetScalar(sqlStmt).ToString());
            }
            catch (System.Exception)
            {
                przelicznikProd = 1;
            }

            return przelicznikProd;
        }


        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        #endregion
    }
}
