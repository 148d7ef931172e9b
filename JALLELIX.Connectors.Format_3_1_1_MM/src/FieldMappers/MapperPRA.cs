/*
 * Gets the "PRA" statement from XmlQueryReader, inserts a filter on the configured company name
 * and runs it on the configured database. Each result row becomes a PRA employee record tagged
 * with the configured store symbol. The list goes into exportedData under "PRA" only when that key
 * is not yet present, so a list added earlier wins.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using JALLELIX.Connectors.Format_3_1_1_MM.FileStruct;
using JALLELIX.Common.Interfaces;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_1_1_MM.FieldMappers
{
    /// <summary>
    /// Exports the staff list for the configured company as "PRA".
    /// </summary>
    public class MapperPRA : IFieldMapper
    {
        ExportSettingsType _exportSettings;

        #region IFieldMapper Members

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> data = new List<object>();

            string queryString = new XmlQueryReader("Telnevex_1_8_0")
                .GetSqlStmt("PRA");

            // The query text from the XML carries a {0} placeholder for this filter. Quotes in the
            // company name are doubled to keep it one literal.
            string companyFilter = string.Format("f.nazwa='{0}'", (Configuration.CompanyName ?? string.Empty).Replace("'", "''"));
            queryString = string.Format(queryString, companyFilter);
            // The finished SQL, company name included, goes to the trace log before it runs.
            JallelixLogger.Trace("SQL Query:\r\n" + queryString);

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(queryString, connection);
                // SqlCommand.CommandTimeout is in seconds, so ServerTimeout is read as seconds.
                command.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();

                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // DBNull.ToString returns an empty string, so a NULL name or id becomes empty
                    // text rather than an error.
                    PRA pra = new PRA
                    {
                        ID_PRAC = reader["IdPracownika"].ToString(),
                        ID_MAG = Configuration.StoreSymbol,
                        IMIE = reader["Imie"].ToString(),
                        NAZWISKO = reader["Nazwisko"].ToString(),
                    };
                    data.Add(pra);
                }
                reader.Close();

                // The check runs after the query, so when "PRA" already exists the rows are still
                // read and then discarded.
                if (!exportedData.ContainsKey("PRA"))
                    exportedData.Add("PRA", data);
            }

        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        #endregion
    }
}
