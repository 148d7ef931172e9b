/*
 * Reads article unit rows through the query built for "ASL" and turns each row into an ASL record
 * stamped with the configured store symbol. The query generator receives the shared export
 * dictionary. The resulting list is stored under the "ASL" key only if that key is not yet
 * present, so a second run leaves the first list in place.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Mapper tabeli ASL
    /// </summary>
    public class MapperASL : IFieldMapper
    {
        private ExportSettingsType _exportSettings = null;

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }

        /// <summary>
        /// Implementacja metody do mapowania danych z bazy do obiektów reprezentujących struktury pliku eksportu.
        /// </summary>
        /// <param name="exportedData">dictionary pliki oraz odpowiadające im dane</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> dataASL = new List<object>();

            string sqlQuery = new SqlQueryGenerator(ref exportedData, "ASL").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(sqlQuery, connection);
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();

                JallelixLogger.Trace("ASL - has rows: " + reader.HasRows.ToString());

                // Each row yields one record. A blank barcode becomes fourteen zeros. Przelicznik
                // is parsed as a decimal from its string form, so an empty (NULL) value throws
                // FormatException and aborts the whole mapping.
                while (reader.Read()) // pętla odczytująca kolejne zwracane rekordy
                {
                    // Mapowanie danych struktury ASL
                    ASL asl = new ASL
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        ID_JED = reader["IdJednostki"].ToString(),
                        EAN = reader["KodKreskowy"].ToString() == string.Empty ? "00000000000000" : reader["KodKreskowy"].ToString(),
                        MNOZNIK = decimal.Parse(reader["Przelicznik"].ToString())
                    };

                    dataASL.Add(asl);
                }

                reader.Close();

                JallelixLogger.Trace("ASL - rows number: " + dataASL.Count.ToString());
                // When "ASL" already exists, the rows read here are discarded rather than merged.
                if (!exportedData.ContainsKey("ASL"))
                    exportedData.Add("ASL", dataASL);
            }
        }
    }
}
