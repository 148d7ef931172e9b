/*
 * Reads employee rows with a statement loaded from an XML query store under the key "PRA",
 * restricted by a filter on the configured company name, and turns each row into a PRA record
 * carrying the configured store symbol. The records go into the shared export dictionary under
 * "PRA" only when that key is not yet present, so an entry added earlier wins.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_4_VELVENIX.FileStruct;

namespace JALLELIX.Connectors.Format_3_4_VELVENIX.FieldMappers
{
    public class MapperPRA : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> exportedPraItems = new List<object>();
            XmlQueryReader xmlQueryReader = new XmlQueryReader("Telnevex_1_8_0");
            string query = xmlQueryReader.GetSqlStmt("PRA");
            // Single quotes in the company name are doubled so the name stays one SQL string
            // literal, e.g. A'B becomes f.nazwa='A''B'; a null name yields an empty literal.
            string addWhere = string.Format("f.nazwa='{0}'", (Configuration.CompanyName ?? string.Empty).Replace("'", "''"));
            // The stored statement receives the filter through its {0} placeholder.
            query = string.Format(query, addWhere);
            JallelixLogger.Trace("SQL Query:\r\n" + query);

            using (var sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(query, sqlConnection);
                command.CommandTimeout = Configuration.ServerTimeout;
                sqlConnection.Open();
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    PRA praitem = new PRA
                    {
                        ID_PRAC = reader["IdPracownika"].ToString(),
                        ID_MAG = Configuration.StoreSymbol,
                        IMIE = reader["Imie"].ToString(),
                        NAZWISKO = reader["Nazwisko"].ToString()
                    };
                    exportedPraItems.Add(praitem);
                }
                reader.Close();
                if (!exportedData.ContainsKey("PRA"))
                    exportedData.Add("PRA", exportedPraItems);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set { this._exportSettings = value; }
        }

    }
}
