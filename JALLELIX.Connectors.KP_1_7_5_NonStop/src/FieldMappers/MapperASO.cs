/*
 * Reads every row returned by the query that SqlQueryGenerator builds for the "ASO" key and turns
 * each row into one ASO record. Each record carries the store symbol, the article identifiers, the
 * prices, VAT, stock and unit data. The records are stored as one list under the "ASO" key of the
 * shared export dictionary. Two private helpers each run their own single-value lookup through
 * SqlHelper.Instance.GetScalar and return a default value on any failure. The ExportSettings
 * setter only stores its value in a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct;
using JALLELIX.Common.Interfaces;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class MapperASO : IFieldMapper
    {
        ExportSettingsType _exportSettings;

        #region IFieldMapper Members

        /// <summary>
        /// Opens its own connection and builds one ASO per row, in the order the query returns
        /// them. decimal.Parse and int.Parse throw on an empty or non-numeric column, and that
        /// exception leaves the method. They also use the current culture, so a price text such as
        /// "12,50" is read according to the machine's locale.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> data = new List<object>();

            // The whole query text comes from SqlQueryGenerator for the "ASO" key. Every column
            // name read below must be among the columns it selects, or the reader indexer throws.
            string queryString = new SqlQueryGenerator("ASO").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(queryString, connection);
                command.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();
                JallelixLogger.Trace("ASO - has rows: " + reader.HasRows.ToString());
                while (reader.Read())
                {
                    // An EAN is kept only if it is 8, 13 or 14 characters long. Otherwise fourteen
                    // zeros are sent. An empty short name falls back to the full name. An empty
                    // producer conversion factor becomes 1.
                    ASO aso = new ASO
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        NR_FAB = "",
                        EAN = ((reader["KodKreskowy"].ToString().Length == 8) || (reader["KodKreskowy"].ToString().Length == 13) || (reader["KodKreskowy"].ToString().Length == 14)) ? reader["KodKreskowy"].ToString() : "00000000000000",
                        NAZWA = reader["NazwaArtykulu"].ToString(),
                        SKROT = (reader["NazwaArtykulu2"].ToString() == string.Empty) ? reader["NazwaArtykulu"].ToString() : reader["NazwaArtykulu2"].ToString(),
                        CENA_NETTO = decimal.Parse(reader["CenaNetto"].ToString()),
                        CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString()),
                        VAT = decimal.Parse(reader["VAT"].ToString()),
                        ID_JED = reader["IdJednostki"].ToString(),
                        ID_PROD = (reader["Producent"].ToString() == string.Empty) ? Configuration.DefaultManufacturer : reader["Producent"].ToString(),
                        ST_MOB = int.Parse(reader["Zablokowany"].ToString()),
                        STAN_PP = decimal.Parse(reader["Stan"].ToString()),
                        PRZELICZNIK = decimal.Parse((reader["PrzelicznikJednostkiProducenta"].ToString() == string.Empty) ? "1" : reader["PrzelicznikJednostkiProducenta"].ToString()),
                    };
                    // Assigned after the initializer because it copies ID_ASO, which has to be set
                    // first.
                    aso.IdArtukulu = aso.ID_ASO;

                    data.Add(aso);
                }
                reader.Close();
                JallelixLogger.Trace("ASO - rows number: " + data.Count.ToString());
                // Dictionary.Add throws on a duplicate key, so the check guards it. If "ASO" is
                // already present, the existing list stays and the rows just read are dropped.
                if (!exportedData.ContainsKey("ASO"))
                    exportedData.Add("ASO", data);
            }
        }

        /// <summary>
        /// Returns 1 when the article has at least one warehouse document position joined to a
        /// trade document issued within the last 180 days, otherwise 0. A non-numeric id returns 0
        /// before any query is run, so only a parsed long is placed in the SQL text. Any exception
        /// while fetching or parsing the value also gives 0.
        /// </summary>
        private int OstatniaSprzedaz(string idArtykulu)
        {
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt)) return 0;

            string q = string.Format("select top 1 1 from dbo.pozycja_dokumentu_magazynowego pdm with (nolock) left join dbo.widok_dokumenthandlowy dh with (nolock) on (pdm.Id_Dok_Handlowego = dh.IdDokumentu) where dh.DataWystawienia>getdate()-{0} and pdm.ID_ARTYKULU={1}", 180, idArt);
            int ostatniaSprzedaz = 0;
            try
            {
                ostatniaSprzedaz = int.Parse(SqlHelper.Instance.GetScalar(q).ToString());
            }
            catch (Exception) { ostatniaSprzedaz = 0; }

            return ostatniaSprzedaz;
        }

        /// <summary>
        /// Returns the conversion factor of the article's unit whose NAZWA equals
        /// Configuration.JM_PROD_NAME. A null name is treated as empty, and single quotes are
        /// doubled so the name fits inside the SQL string literal. A non-numeric id, or any
        /// exception while fetching or parsing the value, gives 1.
        /// </summary>
        private decimal PrzelicznikProd(string idArtykulu)
        {
            decimal przelicznik = 1;
            long idArt;
            if (!long.TryParse(idArtykulu, out idArt)) return przelicznik;

            string jmName = (Configuration.JM_PROD_NAME ?? string.Empty).Replace("'", "''");
            string q = string.Format("select TOP 1 PRZELICZNIK from JEDNOSTKA where ID_ARTYKULU={0} and NAZWA='{1}'",idArt,jmName);
            try
            {
                przelicznik = Decimal.Parse(SqlHelper.Instance.GetScalar(q).ToString());
            }
            catch (Exception) { przelicznik = 1; }

            return przelicznik;
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        #endregion
    }
}
