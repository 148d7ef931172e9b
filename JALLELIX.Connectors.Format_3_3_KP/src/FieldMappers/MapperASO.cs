/*
 * Builds the ASO article records for export. It runs one generated query and turns each row into a
 * FileStruct.ASO, falling back to defaults wherever a column is empty or unusable. When
 * competition-product export is enabled, a row whose configured column is not empty is rewritten
 * as a competition article. The finished list is stored in the shared exportedData dictionary
 * under "ASO", but only if that key is not already there. A private helper looks up an article's
 * unit conversion factor and falls back to 1.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Helpers;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using System.Data.SqlClient;
using System.Linq;
using JALLELIX.Connectors.Format_3_3_KP.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_KP.FieldMappers
{
    /// <summary>
    /// Implementacja tworząca strukturę do pliku ASO
    /// Zawiera logikę pobierającą odpowiednie dane do rekordów rodzaju ASO.
    /// </summary>
    public class MapperASO : IFieldMapper
    {
        /// <summary>
        /// Receives its value only through the write-only ExportSettings property.
        /// </summary>
        ExportSettingsType _exportSettings;
        /// <summary>
        /// Najważniejsza metoda ładująca strukturę z danymi do ekportu
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            var list = new List<object>();
            // Unlike the RPS mapper, the generator here gets only the record kind and no export
            // settings.
            var sqlQuery = new SqlQueryGenerator("ASO").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(sqlQuery, connection);
                // CommandTimeout is in seconds, as SqlCommand defines it.
                cmd.CommandTimeout = Configuration.ServerTimeout;

                connection.Open();
                // The reader is closed explicitly after the loop, and the connection is disposed
                // when the using block ends.
                SqlDataReader reader = cmd.ExecuteReader();

                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows.ToString());

                while (reader.Read())
                {
                    // EAN is kept only when it has 8, 13 or 14 characters; a 12-character code
                    // becomes fourteen zeros. SKROT falls back to the first name and currency to
                    // "PLN" when empty. PRZELICZNIK becomes "1" when empty, and ID_TYP is "OPAK"
                    // only for "Opakowanie", otherwise "STAN". ID_PROD is always the default
                    // manufacturer, while NAZWA_PROD prefers the row's own value. decimal.Parse
                    // and int.Parse throw on empty or non-numeric text, which ends the whole
                    // mapping.
                    FileStruct.ASO item = new FileStruct.ASO
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        NR_FAB = reader["IndeksKatalogowy"].ToString(),
                        EAN = reader["KodKreskowy"].ToString().Length == 8 || reader["KodKreskowy"].ToString().Length == 13 || reader["KodKreskowy"].ToString().Length == 14 ? reader["KodKreskowy"].ToString() : "00000000000000",
                        NAZWA = reader["NazwaArtykulu"].ToString(),
                        SKROT = reader["NazwaArtykulu2"].ToString() == string.Empty ? reader["NazwaArtykulu"].ToString() : reader["NazwaArtykulu2"].ToString(),
                        ID_WALUTA = reader["SymbolWaluty"].ToString() == string.Empty ? "PLN" : reader["SymbolWaluty"].ToString(),
                        CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString()),
                        VAT = decimal.Parse(reader["VAT"].ToString()),
                        ID_JED = reader["IdJednostki"].ToString(),
                        NAZWA_JED = reader["NazwaJednostki"].ToString(),
                        ID_PROD = Configuration.DefaultManufacturer,
                        NAZWA_PROD = reader["Producent"].ToString() == string.Empty ? Configuration.DefaultManufacturer : reader["Producent"].ToString(),
                        ST_MOB = int.Parse(reader["Zablokowany"].ToString()),
                        STAN_PP = decimal.Parse(reader["Stan"].ToString()),
                        ID_TYP = reader["RodzajArtykulu"].ToString() == "Opakowanie" ? "OPAK" : "STAN",
                        PRZELICZNIK = decimal.Parse(reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : reader["PrzelicznikJednostkiProducenta"].ToString())
                    };              
                                              
                    bool isCompetitionProduct = false;

                    // The configured column is read only when the feature is on; if the query does
                    // not return a column of that name, the reader indexer throws.
                    if (Configuration.CanExportCompetitionProducts)
                        isCompetitionProduct = reader[Configuration.CompetitionProductsFieldIdent].ToString() != string.Empty;

                    //if Artykuł Konkurencyjny
                    if (isCompetitionProduct)
                    {
                        // These overrides run after the initializer, so a competition article gets
                        // the prefixed id, zero price and EAN, and its name from the configured
                        // column.
                        item.ID_ASO = Configuration.PrefixForCompetitionProducts + item.ID_ASO;
                        item.EAN = "00000000000000";
                        item.CENA_NETTO = 0;
                        item.NAZWA = reader[Configuration.CompetitionProductsFieldIdent].ToString();
                        item.SKROT = item.NAZWA;
                        item.ID_PROD = "KPKON";
                        item.NAZWA_PROD = "KPKON";
                    }

                    list.Add(item);
                }

                reader.Close();
                JallelixLogger.Trace("ASO - rows number: " + list.Count.ToString());
                // If "ASO" is already present, the list built here is dropped and the earlier
                // entry stays.
                if (!exportedData.ContainsKey("ASO"))
                    exportedData.Add("ASO", list);
            }
        }

        // metoda do odczytania wartości przelicznika
        private decimal PrzelicznikProd(string idArtykulu)
        {
            long idArt;
            // A non-numeric id returns 1 straight away and never reaches the SQL text. Parsing it
            // as a long means only digits are inserted into the query.
            if (!long.TryParse(idArtykulu, out idArt))
                return 1;

            // string.Format turns a null setting into an empty string before Replace runs.
            // Doubling single quotes keeps a name such as A'B inside the SQL literal as A''B.
            var unitName = string.Format("{0}", Configuration.JM_PROD_NAME).Replace("'", "''");
            var query = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArt, unitName);
            decimal przelicznik = 1;
            try
            {
                // Any failure here gives 1, including no matching row or a value that cannot be
                // parsed.
                przelicznik = decimal.Parse((SqlHelper.Instance.GetScalar(query)).ToString());
            }
            catch (Exception e)
            {
                przelicznik = 1;
            }
            return przelicznik;
        }

        /// <summary>
        /// Write-only, so the stored settings can only be replaced, not read from outside.
        /// </summary>
        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }

    }
}
