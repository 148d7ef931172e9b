/*
 * Reads article rows with the query generated for "ASO" and turns each row into an ASO record,
 * filling defaults where a column is empty or out of format. The records are stored as a list
 * under the "ASO" key of the shared export dictionary. After a record is built, its net price and
 * VAT pass through a PriceSettingsResolver keyed by manufacturer. A private helper reads a
 * per-article unit conversion factor with a scalar query and falls back to 1.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common;
using JALLELIX.Common.FieldMappersSolutions;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    public class MapperASO : IFieldMapper
    {
        #region IFieldMapper Members

        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Opens its own connection and reads every row before touching exportedData. It adds the
        /// list only when no "ASO" entry exists yet, so an earlier entry wins and this run's list
        /// is dropped. An empty or unparsable numeric column makes decimal.Parse or int.Parse
        /// throw, which ends the whole mapping.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> asoList = new List<object>(); 
            PriceSettingsResolver priceResolver = new PriceSettingsResolver();
            string query = new SqlQueryGenerator("ASO").Generate();
            using (SqlConnection connection = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(query, connection);
                cmd.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                connection.Open();
                var reader = cmd.ExecuteReader();
                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows);
                while (reader.Read())
                {
                    // EAN is kept only at length 6, 7, 8, 13 or 14, so a 12-character code becomes
                    // fourteen zeros. SKROT falls back to the name, the currency to PLN and an
                    // empty factor to 1. Both manufacturer fields take Producent or the configured
                    // default manufacturer. Only RodzajArtykulu "Opakowanie" gives type OPAK;
                    // every other value gives STAN.
                    FileStruct.ASO aso = new FileStruct.ASO
                    {
                        ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString()),
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        NR_FAB = reader["IndeksKatalogowy"].ToString(),
                        EAN = (reader["KodKreskowy"].ToString().Length == 6 || reader["KodKreskowy"].ToString().Length == 7 || reader["KodKreskowy"].ToString().Length == 8 || reader["KodKreskowy"].ToString().Length == 13 || reader["KodKreskowy"].ToString().Length == 14 ? reader["KodKreskowy"].ToString() : "00000000000000"),
                        NAZWA = reader["NazwaArtykulu"].ToString(),
                        SKROT = reader["NazwaArtykulu2"].ToString() == string.Empty ? reader["NazwaArtykulu"].ToString() : reader["NazwaArtykulu2"].ToString(),
                        ID_WALUTA = reader["SymbolWaluty"].ToString() == string.Empty? "PLN" : reader["SymbolWaluty"].ToString(),
                        CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString()),
                        VAT = decimal.Parse(reader["VAT"].ToString()),
                        ID_JED = reader["IdJednostki"].ToString(),
                        NAZWA_JED =  reader["NazwaJednostki"].ToString(),
                        ID_PROD = reader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : reader["Producent"].ToString(),
                        NAZWA_PROD = reader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : reader["Producent"].ToString(),
                        ST_MOB = int.Parse(reader["Zablokowany"].ToString()),
                        STAN_PP = decimal.Parse(reader["Stan"].ToString()),
                        ID_TYP = reader["RodzajArtykulu"].ToString() == "Opakowanie" ? "OPAK" : "STAN",
                        PRZELICZNIK = decimal.Parse(reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : reader["PrzelicznikJednostkiProducenta"].ToString())
                    
                    };

                    // Runs after the initializer so the resolver sees the already defaulted
                    // ID_PROD. It gets the list net price and the purchase net price, and its
                    // return value replaces CENA_NETTO.
                    aso.CENA_NETTO = priceResolver.ResolveValue(aso.ID_PROD, aso.CENA_NETTO, decimal.Parse(reader["CenaZakupuNetto"].ToString()));
                    // For manufacturers whose prices are not exported, VAT is zeroed as well.
                    if (!priceResolver.ShouldExportPrices(aso.ID_PROD)) { aso.VAT = 0; }
                    asoList.Add(aso);
                }
                reader.Close();
                
                JallelixLogger.Trace("ASO - rows number: " + asoList.Count);

                if (!exportedData.ContainsKey("ASO"))
                {
                    exportedData.Add("ASO", asoList);
                }
            }
        }

        /// <summary>
        /// Returns 1 without querying when the article id is not a whole number. Otherwise the id
        /// is written as a number and the configured unit name has its quotes doubled (O'K becomes
        /// O''K), so the name stays inside the SQL literal. Any exception from the query or the
        /// parse also gives 1.
        /// </summary>
        private decimal PrzelicznikProd(string idArtykulu)
        {
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt))
            {
                return 1;
            }
            string jmName = (JallelixConf.Configuration.JM_PROD_NAME ?? string.Empty).Replace("'", "''");
            string sql = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArt, jmName);
            decimal result = 1;
            try
            {
                result = decimal.Parse(SqlHelper.Instance.GetScalar(sql).ToString());
            }
            catch (Exception)
            {
                result = 1;
            }
            return result;
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
        #endregion
    }
}
