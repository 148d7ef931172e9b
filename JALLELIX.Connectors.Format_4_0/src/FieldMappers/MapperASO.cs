/*
 * Reads article rows from the ERP database with the generated "ASO" query and turns each row into
 * an ASO record for the export. A single reader pass maps the columns and fills in defaults for an
 * unusable barcode, an empty short name, currency, manufacturer or unit converter. The finished
 * list goes into the shared export dictionary under "ASO". A numeric column that fails to parse
 * throws out of the loop, so nothing is added for that run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperASO : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// Opens its own connection from Configuration.ConnectionString; the using block disposes
        /// it even when a parse throws part way through the rows.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            var asoList = new List<object>();
            var query = new SqlQueryGenerator("ASO").Generate();

            using (var conn = new SqlConnection(Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(query, conn);
                cmd.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                var reader = cmd.ExecuteReader();

                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows);

                while (reader.Read())
                {
                    var aso = new ASO();
                    aso.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
                    aso.ID_ASO = reader["IdArtykulu"].ToString();
                    aso.NR_FAB = reader["IndeksKatalogowy"].ToString();
                    // Only barcode lengths 6, 7, 8, 13 and 14 pass; any other length, empty
                    // included, becomes fourteen zeros. For example, a 12-character code is
                    // replaced, while a 13-character one is kept as read.
                    aso.EAN = reader["KodKreskowy"].ToString().Length == 6 ||
                             reader["KodKreskowy"].ToString().Length == 7 ||
                             reader["KodKreskowy"].ToString().Length == 8 ||
                             reader["KodKreskowy"].ToString().Length == 13 ||
                             reader["KodKreskowy"].ToString().Length == 14
                        ? reader["KodKreskowy"].ToString()
                        : "00000000000000";
                    aso.NAZWA = reader["NazwaArtykulu"].ToString();
                    // An empty second name makes SKROT repeat the full name.
                    aso.SKROT = reader["NazwaArtykulu2"].ToString() == string.Empty
                        ? reader["NazwaArtykulu"].ToString()
                        : reader["NazwaArtykulu2"].ToString();
                    // Rows with no currency symbol are exported as PLN.
                    aso.ID_WALUTA = reader["SymbolWaluty"].ToString() == string.Empty
                        ? "PLN"
                        : reader["SymbolWaluty"].ToString();
                    // decimal.Parse uses the current culture and throws on empty text, so a NULL
                    // price, VAT or stock value (DBNull turns into an empty string) stops the
                    // mapping.
                    aso.CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString());
                    aso.VAT = decimal.Parse(reader["VAT"].ToString());
                    aso.ID_JED = reader["IdJednostki"].ToString();
                    aso.NAZWA_JED = reader["NazwaJednostki"].ToString();
                    // The manufacturer column feeds both the manufacturer id and its name, and
                    // each falls back to Configuration.DefaultManufacturer when it is empty.
                    aso.ID_PROD = reader["Producent"].ToString() == string.Empty
                        ? Configuration.DefaultManufacturer
                        : reader["Producent"].ToString();
                    aso.NAZWA_PROD = reader["Producent"].ToString() == string.Empty
                        ? Configuration.DefaultManufacturer
                        : reader["Producent"].ToString();
                    aso.ST_MOB = int.Parse(reader["Zablokowany"].ToString());
                    aso.STAN_PP = decimal.Parse(reader["Stan"].ToString());
                    // Only the exact text "Opakowanie" gives OPAK; every other article kind is
                    // exported as STAN.
                    aso.ID_TYP = reader["RodzajArtykulu"].ToString() == "Opakowanie" ? "OPAK" : "STAN";
                    // An empty PrzelicznikJednostkiProducenta is read as "1", giving PRZELICZNIK
                    // 1.
                    aso.PRZELICZNIK = decimal.Parse(reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty
                        ? "1"
                        : reader["PrzelicznikJednostkiProducenta"].ToString());

                    asoList.Add(aso);
                }
                reader.Close();

                JallelixLogger.Trace("ASO - rows number: " + asoList.Count);
                // The list is added only if "ASO" is not yet a key; an existing entry is kept and
                // this list is dropped, not merged.
                if (!exportedData.ContainsKey("ASO")) exportedData.Add("ASO", asoList);
            }
        }

        private decimal PrzelicznikProd(string idArtykulu)
        {
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt)) return 1;

            var jmProdName = (Configuration.JM_PROD_NAME ?? string.Empty).Replace("'", "''");
            var query = String.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'", idArt, jmProdName );

            decimal przelicznik = 1;

            try
            {
                przelicznik = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
                przelicznik = 1;
            }
            return przelicznik;

        }

        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }
    }
}
