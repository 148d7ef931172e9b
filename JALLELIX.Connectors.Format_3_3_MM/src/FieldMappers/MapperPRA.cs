using System;
using System.Collections.Generic;
using JALLELIX.Common;

using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_MM.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_MM.FieldMappers
{
    public class MapperPRA : IFieldMapper
    {
        /// <summary>
        /// Konfiguracja eksportu.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Umożliwienie ustawienia konfiguracji eksportu
        /// </summary>
        public ExportSettingsType ExportSettings { set { this._exportSettings = value; } }

        /// <summary>
        /// Wykonanie mapowania danych
        /// </summary>
        /// <param name="exportedData">Dane wynikowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> dataPRA = new List<object>();
                // The PRA query is loaded from the "Telnevex_1_8_0" query set, and its {0}
                // placeholder receives the company filter.
                XmlQueryReader xmlQueryReader = new XmlQueryReader("Telnevex_1_8_0");
                var queryTemplate = xmlQueryReader.GetSqlStmt("PRA");

                // Quotes in the company name are doubled because it is inserted into SQL text, not
                // passed as a parameter.
                string new_filter_where = string.Format("f.nazwa='{0}'", (JallelixConf.Configuration.CompanyName ?? string.Empty).Replace("'", "''"));
                queryTemplate = string.Format(queryTemplate, new_filter_where);

                JallelixLogger.Trace("SQL Query:\r\n"+ queryTemplate);

                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(JallelixConf.Configuration.ConnectionString))
                {
                    System.Data.SqlClient.SqlCommand cmdS = new System.Data.SqlClient.SqlCommand(queryTemplate, con);
                    cmdS.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                    con.Open();
                    System.Data.SqlClient.SqlDataReader dr = cmdS.ExecuteReader();
                    while (dr.Read())
                    {

                        PRA pra = new PRA();
                        pra.ID_PRAC = dr["IdPracownika"].ToString();
                        // When an alternative store symbol is configured, it wins for every
                        // employee. Otherwise a single-store export gives a configured StoreSymbol,
                        // and the row's own store symbol is used when it is empty or all stores are exported.
                        pra.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(dr["SymbolMagazynu"].ToString());
                        pra.IMIE = dr["Imie"].ToString();
                        pra.NAZWISKO = dr["Nazwisko"].ToString();
                        dataPRA.Add(pra);
                    }
                    dr.Close();
                    if (!exportedData.ContainsKey("PRA"))
                    {
                        exportedData.Add("PRA", dataPRA);
                    }
                }
        }

    }
}
