/*
 * Reads RGB rows from SQL Server into the shared export dictionary under the key "RGB", following
 * the same steps as the GRK mapper. SqlQueryGenerator builds the query from the dictionary, passed
 * by reference, and the kind name. Each row becomes one RGB object. The group IDs get a letter
 * prefix, and the discount and delete flag are parsed from text.
 */
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperRGB : IFieldMapper
    {
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> data = new List<object>();

            // The generator gets the dictionary by reference and the kind "RGB", and the text it
            // returns is executed as given.
            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(ref exportedData, "RGB");
            string sql = sqlGenerator.Generate();

            using (SqlConnection sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                var sqlCommand = new SqlCommand(sql, sqlConnection);
                sqlConnection.Open();
                // A failure while opening, reading or parsing propagates to the caller, and the
                // using block still closes the connection.
                var sqlReader = sqlCommand.ExecuteReader();
                JallelixLogger.Trace($"RGB - has rows: {sqlReader.HasRows}");
                while (sqlReader.Read())
                {
                    // Group IDs are prefixed, so GrupaASO 7 and GrupaKLT 7 become "A7" and "K7",
                    // which keeps the two values different even when the source numbers are equal.
                    // RABAT is decimal.Parse'd under the current culture and WSK_USUN is
                    // int.Parse'd. A NULL in either becomes an empty string and throws
                    // FormatException.
                    RGB dataRow = new RGB
                    {
                        ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(sqlReader["SymbolMagazynu"].ToString()),
                        ID_PRZYPIS = sqlReader["IdPrzypis"].ToString(),
                        ID_GRUPA_ASO = "A" + sqlReader["GrupaASO"].ToString(),
                        ID_GRUPA_KLT = "K" + sqlReader["GrupaKLT"].ToString(),
                        RABAT = decimal.Parse(sqlReader["Rabat"].ToString()),
                        WSK_USUN = int.Parse(sqlReader["WskUsun"].ToString())
                    };
                    data.Add(dataRow);
                }
                sqlReader.Close();
                JallelixLogger.Trace($"RGB - rows number: {data.Count}");

                // An existing "RGB" entry wins, and the freshly read list, even an empty one, is
                // discarded.
                if (!exportedData.ContainsKey("RGB"))
                    exportedData.Add("RGB", data);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }

        private ExportSettingsType _exportSettings;
    }
}
