/*
 * Reads the employees of the configured company with a statement loaded from the query XML and
 * turns each row into a PRA record tied to the configured store symbol. The list is stored under
 * "PRA" in the shared export dictionary unless that key already exists.
 */
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Misc;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FieldMappers
{
    public class MapperPRA : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        #region IFieldMapper Members



        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> data = new List<object>();
            // The loaded statement must contain a {0} placeholder, which string.Format fills with
            // the company filter. Any other braces in it would have to be doubled, or Format
            // throws.
            XmlQueryReader sqlReader = new XmlQueryReader("Nestle_1_8_0");
            string sqlStmt = sqlReader.GetSqlStmt("PRA");

            string companyFilter = "f.nazwa=@companyName";
            sqlStmt = string.Format(sqlStmt, companyFilter);

            JallelixLogger.Trace("SQL Query:\r\n" + sqlStmt);

            using (SqlConnection conn = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sqlStmt, conn);
                // The company name is sent as a parameter instead of being written into the
                // statement. A missing name is sent as an empty string, not as null.
                cmd.Parameters.AddWithValue("@companyName", JallelixConf.Configuration.CompanyName ?? string.Empty);
                cmd.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                conn.Open();

                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Every employee gets the configured StoreSymbol, not a value from the row.
                    PRA pra = new PRA
                    {
                        ID_PRAC = reader["IdPracownika"].ToString(),
                        ID_MAG = JallelixConf.Configuration.StoreSymbol,
                        IMIE = reader["Imie"].ToString(),
                        NAZWISKO = reader["Nazwisko"].ToString()
                    };

                    data.Add(pra);
                }

                reader.Close();

                // An existing "PRA" entry is kept, and the rows just read are dropped.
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
