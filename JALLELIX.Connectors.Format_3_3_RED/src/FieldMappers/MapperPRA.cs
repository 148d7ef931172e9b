/*
 * Loads the "PRA" SQL statement from the XML query source and puts a company-name filter into its
 * placeholder. It then reads each returned employee row into a PRA record. The records go into
 * exportedData under "PRA" unless that key already exists, in which case this run's rows are
 * dropped.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    /// <summary>
    /// Exports sales staff (PRA) filtered by the configured company name.
    /// </summary>
    public class MapperPRA : IFieldMapper
    {
        #region IFieldMapper Members

        private ExportSettingsType _exportSettings;

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> praList = new List<object>();
            string query = new XmlQueryReader("Telnevex_1_8_0").GetSqlStmt("PRA");
            // Doubling single quotes keeps the company name inside the string literal of the
            // filter.
            string companyName = (JallelixConf.Configuration.CompanyName ?? string.Empty).Replace("'", "''");
            // For a company name of X's, the filter is f.nazwa='X''s'. A null name gives
            // f.nazwa=''.
            string filter = string.Format("f.nazwa='{0}'", companyName);
            // The template must hold a {0} placeholder; any other unescaped brace in it makes
            // string.Format throw.
            query = string.Format(query, filter);
            JallelixLogger.Trace("SQL Query:\r\n" + query);
            using (SqlConnection connection = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(query, connection);
                // The configured timeout is in seconds, as SqlCommand expects.
                cmd.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                connection.Open();
                var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // ID_MAG is chosen in this order: a non-empty StoreSymbolAlternative, then a
                    // non-empty StoreSymbol, then the row's SymbolMagazynu. For example, an empty
                    // alternative and a StoreSymbol of M1 give M1 for every row.
                    FileStruct.PRA pra = new FileStruct.PRA
                    {
                        ID_PRAC = reader["IdPracownika"].ToString(),

                        ID_MAG = (JallelixConf.Configuration.StoreSymbolAlternative != null && JallelixConf.Configuration.StoreSymbolAlternative != string.Empty ? JallelixConf.Configuration.StoreSymbolAlternative : (JallelixConf.Configuration.StoreSymbol != null && JallelixConf.Configuration.StoreSymbol != string.Empty ? JallelixConf.Configuration.StoreSymbol : reader["SymbolMagazynu"].ToString())),

                        IMIE = reader["Imie"].ToString(),
                        NAZWISKO = reader["Nazwisko"].ToString(),
                       
                    };
                    praList.Add(pra);
                }
                reader.Close();

                

                // An existing PRA entry is kept.
                if (!exportedData.ContainsKey("PRA"))
                {
                    exportedData.Add("PRA", praList);
                }
            }
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
        #endregion
    }
}
