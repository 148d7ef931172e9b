/*
 * Builds the PRA employee records for export. A stored SQL statement for "PRA" is loaded and its
 * {0} placeholder is filled with a condition on the configured company name. Each returned row
 * becomes a FileStruct.PRA carrying the configured store symbol. The list is added to exportedData
 * under "PRA" only if that key is absent.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common.Helpers;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_KP.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_KP.FieldMappers
{
    /// <summary>
    /// Implementacja tworząca strukturę do pliku PRA
    /// Zawiera logikę pobierającą odpowiednie dane do rekordów rodzaju PRA.
    /// </summary>
    public class MapperPRA : IFieldMapper
    {  
        ExportSettingsType _exportSettings;

        /// <summary>
        /// Najważniejsza metoda ładująca strukturę z danymi do ekportu
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {            
            var list = new List<object>();
            // The template must contain a {0} placeholder for the company condition; any literal
            // braces in it must be doubled, or string.Format throws FormatException.
            var sqlQuery = new XmlQueryReader("Nestle_1_8_0").GetSqlStmt("PRA");

            // string.Format turns a null company name into an empty string. Doubled quotes keep a
            // name like A'B valid inside the literal as A''B.
            string companyName = string.Format("{0}", Configuration.CompanyName).Replace("'", "''");
            string warunek = string.Format("f.nazwa='{0}'", companyName);
            sqlQuery = string.Format(sqlQuery, warunek);

            // The complete query is traced, which helps check what the placeholder produced.
            JallelixLogger.Trace("SQL Query:\r\n" + sqlQuery);

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(sqlQuery, connection);
                cmd.CommandTimeout = Configuration.ServerTimeout;
              
                connection.Open();

                SqlDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    FileStruct.PRA item = new FileStruct.PRA
                    {
                        ID_PRAC = reader["IdPracownika"].ToString(),
                        ID_MAG = Configuration.StoreSymbol,
                        IMIE = reader["Imie"].ToString(),
                        NAZWISKO = reader["Nazwisko"].ToString()                       
                        
                    };
                    
                    list.Add(item);
                }
                reader.Close();

                // An existing "PRA" entry wins, and this list is discarded.
                if (!exportedData.ContainsKey("PRA"))
                    exportedData.Add("PRA", list);
            }

        }

        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }


    }
}
