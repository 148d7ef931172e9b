/*
 * Reads article rows with the SQL that SqlQueryGenerator builds for "ASO" and turns each row into
 * a FileStruct.ASO record stamped with the store symbol. The records are stored under the "ASO"
 * key of the caller's export dictionary. Empty or badly sized source values are replaced by
 * fallbacks: a 14-zero EAN, the primary name, PLN, the configured default manufacturer or a factor
 * of 1. A separate helper looks up a unit conversion factor with a scalar query and falls back to
 * 1.
 */
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    public class MapperASO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// The list is added only when "ASO" is not yet a key, so an existing entry is kept and the
        /// rows read here are dropped. An empty result still adds an empty list. Numeric columns go
        /// through decimal.Parse or int.Parse under the current culture, so a null or non-numeric
        /// value throws and ends the whole mapping.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> exportedDataTable = new List<object>();

            string sql = new SqlQueryGenerator("ASO").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sql, connection);
                cmd.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                SqlDataReader reader = cmd.ExecuteReader();

                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows);
                while (reader.Read())
                {
                    // EAN is kept only when it has 8, 13 or 14 characters, so a 12-character code
                    // becomes fourteen zeros. ID_TYP is "OPAK" only for RodzajArtykulu
                    // "Opakowanie" and "STAN" otherwise. An empty converter column is parsed as
                    // "1".
                    FileStruct.ASO aso = new FileStruct.ASO()
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        NR_FAB = reader["IndeksKatalogowy"].ToString(),
                        EAN = (reader["KodKreskowy"].ToString().Length == 8 || reader["KodKreskowy"].ToString().Length == 13 || reader["KodKreskowy"].ToString().Length == 14) ? reader["KodKreskowy"].ToString() : "00000000000000",
                        NAZWA = reader["NazwaArtykulu"].ToString(),
                        SKROT = (reader["NazwaArtykulu2"].ToString() == string.Empty ? reader["NazwaArtykulu"].ToString() : reader["NazwaArtykulu2"].ToString()),
                        ID_WALUTA = (reader["SymbolWaluty"].ToString() == string.Empty ? "PLN" : reader["SymbolWaluty"].ToString()),
                        CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString()),
                        VAT = decimal.Parse(reader["VAT"].ToString()),
                        ID_JED = reader["IdJednostki"].ToString(),
                        NAZWA_JED = reader["NazwaJednostki"].ToString(),
                        ID_PROD = (reader["Producent"].ToString() == string.Empty ? Configuration.DefaultManufacturer : reader["Producent"].ToString()),
                        NAZWA_PROD = (reader["Producent"].ToString() == string.Empty ? Configuration.DefaultManufacturer : reader["Producent"].ToString()),
                        ST_MOB = int.Parse(reader["Zablokowany"].ToString()),
                        STAN_PP = decimal.Parse(reader["Stan"].ToString()),
                        ID_TYP = (reader["RodzajArtykulu"].ToString() == "Opakowanie" ? "OPAK" : "STAN"),
                        PRZELICZNIK = decimal.Parse(reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : reader["PrzelicznikJednostkiProducenta"].ToString())
                    };
                    exportedDataTable.Add(aso);
                }
                reader.Close();

                JallelixLogger.Trace("ASO - rows number: " + exportedDataTable.Count);

                if (!exportedData.ContainsKey("ASO")) exportedData.Add("ASO", exportedDataTable);
            }
        }

        /// <summary>
        /// A non-numeric id returns 1 without querying, so only a whole number enters the query
        /// text. Otherwise it takes the first PRZELICZNIK of the article's unit named JM_PROD_NAME,
        /// and any exception while querying or parsing also yields 1.
        /// </summary>
        private decimal PrzelicznikProd(string idArtykulu)
        {
            string query;
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt))
                return 1;
            // Doubling single quotes keeps a unit name with an apostrophe inside one SQL string
            // literal; a null setting becomes an empty name.
            string nazwaJm = (Configuration.JM_PROD_NAME ?? string.Empty).Replace("'", "''");
            query = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArt, nazwaJm);
            decimal PrzelicznikJM;
            try
            {
                PrzelicznikJM = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());

            }
            catch (Exception)
            {
                PrzelicznikJM = 1;
            }
            return PrzelicznikJM;
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }

        }
    }
}
