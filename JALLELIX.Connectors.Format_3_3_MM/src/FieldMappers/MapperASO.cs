/*
 * Reads article rows for the ASO export from the SQL Server database and turns each row into a
 * FileStruct.ASO record. MapJallelixFields builds the query with SqlQueryGenerator and streams the
 * rows through a data reader. For each row it resolves the store symbol, normalizes the bar code,
 * names, currency and manufacturer, then lets one PriceSettingsResolver rewrite the net price and
 * clear VAT per manufacturer. The finished list is stored under the key "ASO" in the caller's
 * result dictionary, unless that key is already present.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_MM.FieldMappers
{
    /// <summary>
    /// Mapper danych ASO.
    /// </summary>
    public class MapperASO : IFieldMapper
    {
        /// <summary>
        /// Konfiguracja eksportu.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Umożliwienie ustawienia konfiguracji eksportu
        /// </summary>
        public ExportSettingsType ExportSettings { set { this._exportSettings = value; } }

        /// <summary>
        /// Wykonanie mapowania danych
        /// </summary>
        /// <param name="exportedData">Dane wynikowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Rows collect here and reach exportedData only after the reader is exhausted, so a
            // parse failure midway adds nothing.
            List<object> dataASO = new List<object>();
            // One resolver instance serves every row, so any per-manufacturer setting it holds is
            // looked up through the same object.
            PriceSettingsResolver priceSettingsResolver = new PriceSettingsResolver();

            string query = new SqlQueryGenerator("ASO").Generate();

            using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                System.Data.SqlClient.SqlCommand cmdS = new System.Data.SqlClient.SqlCommand(query, con);
                // CommandTimeout is in seconds; the configured value applies to the whole reader
                // execution.
                cmdS.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                con.Open();
                System.Data.SqlClient.SqlDataReader dr = cmdS.ExecuteReader();
                JallelixLogger.Trace("ASO - has rows: "+ dr.HasRows.ToString());
                while (dr.Read())
                {
                    FileStruct.ASO aso = new FileStruct.ASO();
                    // The raw store symbol is passed through the shared resolver, so every ASO row
                    // follows the same store-symbol rule as the other mappers.
                    aso.ID_MAG = JALLELIX.Common.Helpers.StoreSymbolResolver.ResolveExportStoreSymbol(dr["SymbolMagazynu"].ToString());
                    aso.ID_ASO = dr["IdArtykulu"].ToString();
                    aso.NR_FAB = dr["IndeksKatalogowy"].ToString();
                    // Only bar codes of length 6, 7, 8, 13 or 14 are kept. Any other length falls
                    // back to a fixed 14-character zero code, including an empty value from a NULL
                    // column. For example, a 12-character code is replaced.
                    aso.EAN = dr["KodKreskowy"].ToString().Length == 6 || dr["KodKreskowy"].ToString().Length == 7 || dr["KodKreskowy"].ToString().Length == 8 || dr["KodKreskowy"].ToString().Length == 13 || dr["KodKreskowy"].ToString().Length == 14 ? dr["KodKreskowy"].ToString() : "00000000000000";
                    aso.NAZWA = dr["NazwaArtykulu"].ToString();
                    // The short name falls back to the full article name when the second name is
                    // empty.
                    aso.SKROT = dr["NazwaArtykulu2"].ToString() == string.Empty ? dr["NazwaArtykulu"].ToString() : dr["NazwaArtykulu2"].ToString();
                    // An empty currency symbol defaults to PLN.
                    aso.ID_WALUTA = dr["SymbolWaluty"].ToString() == string.Empty ? "PLN" : dr["SymbolWaluty"].ToString();
                    // decimal.Parse uses the current culture and throws on an empty value, which
                    // aborts the whole mapping. This value is provisional and is replaced at the
                    // resolver step below.
                    aso.CENA_NETTO = decimal.Parse(dr["CenaNetto"].ToString());
                    aso.VAT = decimal.Parse(dr["VAT"].ToString());
                    aso.ID_JED = dr["IdJednostki"].ToString();
                    aso.NAZWA_JED = dr["NazwaJednostki"].ToString();
                    // ID_PROD and NAZWA_PROD take the same column, with the configured default
                    // manufacturer when it is empty. ID_PROD must be set before the price steps
                    // below, because they key on it.
                    aso.ID_PROD = dr["Producent"].ToString() == String.Empty ? JallelixConf.Configuration.DefaultManufacturer : dr["Producent"].ToString();
                    aso.NAZWA_PROD = dr["Producent"].ToString() == String.Empty ? JallelixConf.Configuration.DefaultManufacturer : dr["Producent"].ToString();
                    aso.ST_MOB = int.Parse(dr["Zablokowany"].ToString());

                    aso.STAN_PP = decimal.Parse(dr["Stan"].ToString());
                    
                    // Only the article kind "Opakowanie" maps to OPAK; every other kind, including
                    // empty, maps to STAN.
                    aso.ID_TYP = dr["RodzajArtykulu"].ToString() == "Opakowanie" ? "OPAK" : "STAN";
                    // An empty converter is replaced by "1" before parsing, so a missing value
                    // means a 1:1 conversion.
                    aso.PRZELICZNIK = decimal.Parse(dr["PrzelicznikJednostkiProducenta"].ToString() == string.Empty ? "1" : dr["PrzelicznikJednostkiProducenta"].ToString());
                    // The resolver receives the manufacturer, the list net price read above and
                    // the purchase net price, and its result overwrites CENA_NETTO.
                    aso.CENA_NETTO = priceSettingsResolver.ResolveValue(aso.ID_PROD, aso.CENA_NETTO, decimal.Parse(dr["CenaZakupuNetto"].ToString()));
                    // When the manufacturer's prices are not exported, VAT is zeroed. CENA_NETTO
                    // keeps whatever value the resolver returned.
                    if (!priceSettingsResolver.ShouldExportPrices(aso.ID_PROD))
                    {
                        aso.VAT = 0;
                    }

                    dataASO.Add(aso);
                }
                dr.Close();
                JallelixLogger.Trace("ASO - rows number: "+ dataASO.Count.ToString());
                // If "ASO" is already present, the existing entry is kept and the rows just read
                // are dropped.
                if (!exportedData.ContainsKey("ASO"))
                {
                    exportedData.Add("ASO", dataASO);
                }
            }
        }

        /// <summary>
        /// Wyliczenie przelicznika dla produktu producenta
        /// </summary>
        decimal PrzelicznikProd(string idArtykulu)
        {
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt))
            {
                return 1;
            }
            string nazwaJednostki = (JallelixConf.Configuration.JM_PROD_NAME ?? string.Empty).Replace("'", "''");
            string query = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArt, nazwaJednostki);
            decimal przelicznik = 1;
            try
            {
                przelicznik = decimal.Parse(JALLELIX.Common.Helpers.SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception e)
            {
                przelicznik = 1;
            }

            return przelicznik;
        }
    }
}
