/*
 * Builds the ASJ unit-conversion records from SQL Server and stores them in the shared export
 * dictionary. SqlQueryGenerator turns the dictionary and the "ASJ" kind into a query, which runs
 * against Configuration.ConnectionString. Each row becomes one FileStruct.ASJ tagged with
 * Configuration.StoreSymbol.
 */
using System.Collections.Generic;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Types;
using JALLELIX.Common.Interfaces;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class MapperASJ : IFieldMapper
    {
        /// <summary>
        /// Settings handed in through the write-only ExportSettings property.
        /// </summary>
        ExportSettingsType _exportSettings;
        /// <summary>
        /// A query that returns no rows still adds an empty list under "ASJ".
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> result = new List<object>();

            //generowanie zapytania sql
            SqlQueryGenerator sqlGeneratorinstance = new SqlQueryGenerator(ref exportedData, "ASJ");

            //efekt
            string sqlqry = sqlGeneratorinstance.Generate();

            //wykonanie zapytania
            using (SqlConnection sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sqlqry, sqlConnection);
                sqlConnection.Open();
                SqlDataReader reader = cmd.ExecuteReader();

                // Przelicznik is parsed from its string form with the current culture, so a
                // database NULL becomes an empty string and decimal.Parse throws FormatException.
                while (reader.Read())
                {
                    FileStruct.ASJ itemASJ = new FileStruct.ASJ()
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        ID_ASO = reader["IdArtykulu"].ToString(),
                        ID_JED = reader["IdJednostki"].ToString(),
                        MNOZNIK = decimal.Parse(reader["Przelicznik"].ToString())

                    };

                    result.Add(itemASJ);
                }
                reader.Close();

                // An existing "ASJ" entry wins, and the rows read here are then discarded.
                if (!exportedData.ContainsKey("ASJ")) exportedData.Add("ASJ", result);
            }
        }

        public Common.Types.ExportSettingsType ExportSettings
        {
            set { this._exportSettings = value; }
        }
    }
}
