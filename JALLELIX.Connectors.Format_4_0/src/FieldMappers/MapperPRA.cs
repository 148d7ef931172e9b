/*
 * Reads employees from the "PRA" statement of the XML query set, limited to the configured
 * company, and adds one PRA record per row to the export dictionary under "PRA".
 */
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
    public class MapperPRA : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            var praList = new List<object>();
            // The statement is expected to hold a {0} placeholder, which the next steps fill with
            // the company filter.
            var query = new XmlQueryReader("Telnevex_1_8_0").GetSqlStmt("PRA");

            // Single quotes in the company name are doubled so the name stays one SQL literal: A'B
            // becomes f.nazwa='A''B', and a null name gives f.nazwa=''.
            var companyFilter = string.Format("f.nazwa='{0}'", (Configuration.CompanyName ?? string.Empty).Replace("'", "''"));
            query = string.Format(query, companyFilter);

            JallelixLogger.Trace("SQL Query:\r\n" + query);

            using (var conn = new SqlConnection(Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(query, conn);
                cmd.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    var pra = new PRA();
                    pra.ID_PRAC = reader["IdPracownika"].ToString();
                    pra.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
                    pra.IMIE = reader["Imie"].ToString();
                    pra.NAZWISKO = reader["Nazwisko"].ToString();

                    praList.Add(pra);
                }
                reader.Close();

                // An existing "PRA" entry wins and this list is discarded.
                if (!exportedData.ContainsKey("PRA")) exportedData.Add("PRA", praList);
            }
        }

        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }
    }
}
