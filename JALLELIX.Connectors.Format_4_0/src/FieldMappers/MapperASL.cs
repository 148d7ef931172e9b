/*
 * Reads article-unit rows from the database with a query that SqlQueryGenerator builds for "ASL"
 * from the shared export dictionary. Each row becomes one ASL record holding the store symbol,
 * article, unit, barcode and multiplier. The records are stored under the "ASL" key of that
 * dictionary. The connection and reader are opened and closed within the one call.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperASL : JALLELIX.Common.Interfaces.IFieldMapper
    {
        private JALLELIX.Common.Types.ExportSettingsType _exportSettings;

        /// <summary>
        /// Setter dla obiektu z parametrami eksportu
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            set
            {
                this._exportSettings = value;
            }
        }

        /// <summary>
        /// Mapowanie pól JALLELIX na pola wg formatu pliku eksportu
        /// </summary>
        /// <param name="exportedData">Dane wejściowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> dataASL = new List<object>();

            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(ref exportedData, "ASL");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                JallelixLogger.Trace("ASL - has rows: " + reader.HasRows);

                while (reader.Read())
                {
                    ASL newASL = new ASL();

                    //Uzupelnianie stanow
                    newASL.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
                    newASL.ID_ASO = reader["IdArtykulu"].ToString();
                    newASL.ID_JED = reader["IdJednostki"].ToString();
                    // An empty barcode, including a database NULL (whose ToString gives an empty
                    // string), is written as fourteen zeros.
                    newASL.EAN = reader["KodKreskowy"].ToString() == "" ? "00000000000000" : reader["KodKreskowy"].ToString();
                    // decimal.Parse uses the current culture and throws FormatException on an
                    // empty or non-numeric value, which aborts the whole ASL export.
                    newASL.MNOZNIK = decimal.Parse(reader["Przelicznik"].ToString());

                    dataASL.Add(newASL);
                }

                reader.Close();

                JallelixLogger.Trace("ASL - rows number: " + dataASL.Count);

                // If an earlier step already stored an "ASL" entry, that entry is kept and the
                // list built in this run is dropped.
                if (!exportedData.ContainsKey("ASL")) exportedData.Add("ASL", dataASL);
            }

        }


    }
}
