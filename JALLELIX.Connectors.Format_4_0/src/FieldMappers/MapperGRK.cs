/*
 * Reads GRK rows from SQL Server and stores them in the shared export dictionary under the key
 * "GRK". SqlQueryGenerator, which receives the same dictionary by reference, supplies the SQL
 * text. Each result row becomes one GRK object, and its store symbol passes through
 * StoreSymbolResolver first. The list is added only if no "GRK" entry exists yet.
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
    public class MapperGRK : IFieldMapper
    {
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> data = new List<object>();

            // The generator gets the dictionary by reference plus the kind "GRK", and the text it
            // returns is executed as given.
            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(ref exportedData, "GRK");
            string sql = sqlGenerator.Generate();

            // The connection string comes from Configuration through the static import of
            // JallelixConf. The using block closes the connection even when reading or parsing
            // throws.
            using (SqlConnection sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                var sqlCommand = new SqlCommand(sql, sqlConnection);
                sqlConnection.Open();
                var sqlReader = sqlCommand.ExecuteReader();
                // HasRows is logged before any row is consumed, and the final count is logged
                // after the reader closes.
                JallelixLogger.Trace($"GRK - has rows: {sqlReader.HasRows}");
                while (sqlReader.Read())
                {
                    // Every column is read through ToString. WSK_USUN is then int.Parse'd, so a
                    // NULL (which becomes an empty string) or non-integer text throws
                    // FormatException. That ends the mapping with nothing added to the dictionary.
                    GRK dataRow = new GRK
                    {
                        ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(sqlReader["SymbolMagazynu"].ToString()),
                        ID_GRUPA = sqlReader["IdGrupy"].ToString(),
                        NAZWA_GRUPA = sqlReader["NazwaGrupy"].ToString(),
                        WSK_ASO_KLT = sqlReader["WskaznikAsoKlt"].ToString(),
                        ID_ASO_KLT = sqlReader["IdAsoKlt"].ToString(),
                        WSK_USUN = int.Parse(sqlReader["WskUsun"].ToString())
                    };
                    data.Add(dataRow);
                }
                sqlReader.Close();
                JallelixLogger.Trace($"GRK - rows number: {data.Count}");

                // If "GRK" is already present, the list just read is dropped and the earlier entry
                // is kept; otherwise the list is added, even when empty.
                if (!exportedData.ContainsKey("GRK"))
                    exportedData.Add("GRK", data);
            }
        }

        /// <summary>
        /// Write-only property; its value is just stored in _exportSettings.
        /// </summary>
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
