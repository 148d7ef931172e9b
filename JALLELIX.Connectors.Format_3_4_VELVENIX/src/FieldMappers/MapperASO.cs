/*
 * Reads ASO product rows from the database and turns each into an ASO record for export.
 * MapJallelixFields builds the query, runs it on a new connection opened from the shared
 * Configuration, and maps every row with fallbacks for empty columns and for the store symbol. It
 * then hands the list back through the shared exportedData dictionary under the "ASO" key.
 * PrzelicznikProd is a separate lookup of a unit factor by article id through SqlHelper, and the
 * ExportSettings setter only stores its value in _exportSettings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_4_VELVENIX.FileStruct;

namespace JALLELIX.Connectors.Format_3_4_VELVENIX.FieldMappers
{
    /// <summary>
    /// Builds the "ASO" export: one product row with price, VAT, stock and unit factors.
    /// </summary>
    public class MapperASO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// exportedData is shared between mappers. Numbers are parsed with the current culture, so
        /// a row whose CenaNetto, VAT, Stan or Zablokowany is empty, or is written with a different
        /// decimal separator, makes Parse throw; the whole ASO export then stops and nothing is
        /// added to exportedData.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> exportedAsoItems = new List<object>();
            // The generator is built from the kind "ASO" alone; no export settings are passed to
            // it here.
            string query = (new SqlQueryGenerator("ASO")).Generate();

            using (var sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(query, sqlConnection);
                // CommandTimeout is in seconds, and zero lets the command wait without a limit.
                command.CommandTimeout = Configuration.ServerTimeout;
                sqlConnection.Open();
                SqlDataReader reader = command.ExecuteReader();
                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows);
                // Barcodes of length 8, 13 or 14 pass through unchanged, and any other length,
                // e.g. a 12-digit code, becomes fourteen zeros. An empty manufacturer unit factor
                // becomes 1 and an empty litre factor becomes 0. RodzajArtykulu "Opakowanie" gives
                // OPAK, and every other value gives STAN.
                while (reader.Read())
                {
                    // A non-empty StoreSymbolAlternative always wins; otherwise StoreSymbol is
                    // used, and the row's warehouse symbol when StoreSymbol is empty.
                    ASO asoitem = new ASO
                    {
                        ID_MAG = Configuration.StoreSymbolAlternative == null
                                    || Configuration.StoreSymbolAlternative == string.Empty
                                        ? ((Configuration.StoreSymbol == null || Configuration.StoreSymbol == string.Empty)
                                            ? reader["SymbolMagazynu"].ToString()
                                            : Configuration.StoreSymbol)
                                        : Configuration.StoreSymbolAlternative,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        EAN = (reader["KodKreskowy"].ToString().Length == 8 
                                || reader["KodKreskowy"].ToString().Length == 13 
                                || reader["KodKreskowy"].ToString().Length == 14) 
                                    ? reader["KodKreskowy"].ToString() : "00000000000000",
                        NAZWA = reader["NazwaArtykulu"].ToString(),
                        SKROT = (reader["NazwaArtykulu2"].ToString() == string.Empty) 
                                    ? reader["NazwaArtykulu"].ToString() 
                                    : reader["NazwaArtykulu2"].ToString(),
                        ID_WALUTA = (reader["SymbolWaluty"].ToString() == string.Empty) 
                                        ? ("PLN") 
                                        : reader["SymbolWaluty"].ToString(),
                        CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString()),
                        VAT = decimal.Parse(reader["VAT"].ToString()),
                        ID_JED = reader["IdJednostki"].ToString(),
                        NAZWA_JED = reader["NazwaJednostki"].ToString(),
                        ID_PROD = (reader["Producent"].ToString() == string.Empty) 
                                    ? (Configuration.DefaultManufacturer) 
                                    : reader["Producent"].ToString(),
                        NAZWA_PROD = (reader["Producent"].ToString() == string.Empty) 
                                    ? (Configuration.DefaultManufacturer) 
                                    : reader["Producent"].ToString(),
                        ST_MOB = int.Parse(reader["Zablokowany"].ToString()),
                        STAN_PP = decimal.Parse(reader["Stan"].ToString()),
                        ID_TYP = (reader["RodzajArtykulu"].ToString() == "Opakowanie") ? "OPAK" : "STAN",
                        PRZELICZNIK = decimal.Parse(reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty 
                                        ? "1" : reader["PrzelicznikJednostkiProducenta"].ToString()),
                        PRZELICZNIK_KAT = decimal.Parse(reader["PrzelicznikWLitrach"].ToString() == string.Empty 
                                        ? "0" : reader["PrzelicznikWLitrach"].ToString())
                    };
                    exportedAsoItems.Add(asoitem);
                }
                reader.Close();
                // The count is of mapped rows, read after the loop has finished.
                JallelixLogger.Trace("ASO - rows number: " + exportedAsoItems.Count);
                // An existing "ASO" entry is kept and this run's list is dropped.
                if (!exportedData.ContainsKey("ASO"))
                    exportedData.Add("ASO", exportedAsoItems);
            }
        }

        /// <summary>
        /// Returns 1 when the id is not numeric or no factor is found; quotes in the unit name are
        /// doubled before being put into the SQL text.
        /// </summary>
        private decimal PrzelicznikProd(string idArtykulu)
        {
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt))
                return 1;
            // The id goes into the SQL text as a parsed long, so only digits and a sign can reach
            // it.
            string query = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'",
                idArt,
                (Configuration.JM_PROD_NAME ?? string.Empty).Replace("'", "''")
                );
            decimal przelicznik = 1;
            try
            {
                // A null scalar makes ToString throw, and the catch below then returns the default
                // 1 as well.
                przelicznik = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
                przelicznik = 1; // default
            }
            return przelicznik;
        }

        /// <summary>
        /// This property is write-only; the value is kept in _exportSettings for this instance.
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            set { this._exportSettings = value; }
        }

    }
}
