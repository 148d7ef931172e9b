/*
 * Reads the employees of the configured company with a statement taken from an XML query set. It
 * maps each row to a FileStruct.PRA record stamped with the store symbol and stores the list under
 * "PRA" unless that key already exists.
 */
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    public class MapperPRA : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> exportedDataTable = new List<object>();

            string sql = new XmlQueryReader("Telnevex_1_8_0").GetSqlStmt("PRA");

            // The loaded statement must contain a {0} item, which receives the company filter;
            // quotes are doubled and a null name gives f.nazwa=''. Any {1} or higher item in the
            // statement would make string.Format throw.
            string companyFilter = string.Format("f.nazwa='{0}'", (Configuration.CompanyName ?? string.Empty).Replace("'", "''"));
            sql = string.Format(sql, companyFilter);

            JallelixLogger.Trace("SQL Query:\r\n" + sql);

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sql, connection);
                cmd.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    FileStruct.PRA pra = new FileStruct.PRA()
                    {
                        ID_PRAC = reader["IdPracownika"].ToString(),
                        ID_MAG = Configuration.StoreSymbol,
                        IMIE = reader["Imie"].ToString(),
                        NAZWISKO = reader["Nazwisko"].ToString()
                    };
                    exportedDataTable.Add(pra);
                }
                reader.Close();

                // An empty result still stores an empty list, while an existing "PRA" entry is
                // left as it was.
                if (!exportedData.ContainsKey("PRA")) exportedData.Add("PRA", exportedDataTable);
            }
        }
        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
    }
}
