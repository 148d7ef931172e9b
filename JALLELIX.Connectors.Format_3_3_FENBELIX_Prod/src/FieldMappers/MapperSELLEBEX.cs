/*
 * Builds the "SELLEBEX" entry of exportedData from a database query. The query text comes from
 * SqlQueryGenerator, which receives the ExportSettings value. Each row becomes one SELLEBEX_POZ,
 * and consecutive rows with the same IdZamowienia share one SELLEBEX document. The document and
 * item counts are then logged. ExportSettings must be set before MapJallelixFields runs, since the
 * generator gets whatever _exportSettings holds at that moment.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    public class MapperSELLEBEX : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            int rowsSELLEBEXNumber = 0;
            int rowsSELLEBEXPozNumber = 0;
            List<object> rowsList = new List<object>();
            string query = (new SqlQueryGenerator(_exportSettings, "SELLEBEX")).Generate();
            using (SqlConnection sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(query, sqlConnection);
                sqlCommand.CommandTimeout = Configuration.ServerTimeout;
                sqlConnection.Open();
                SqlDataReader sqlRd = sqlCommand.ExecuteReader();
                JallelixLogger.Trace("SELLEBEX - has rows: " + sqlRd.HasRows);
                string sIdNew = string.Empty;
                string sIdOld = string.Empty;
                FileStruct.SELLEBEX document = new FileStruct.SELLEBEX();

                while (sqlRd.Read())
                {
                    sIdNew = sqlRd["IdZamowienia"].ToString();
                    // Grouping only compares a row with the previous one, so rows of one order
                    // must arrive together. For example, ids A, A, B, A give three documents (A
                    // with two items, B with one, A with one), counted as 3 documents and 4 items.
                    if (sIdNew != sIdOld)
                    {
                        document = new FileStruct.SELLEBEX();
                        document.Header = new SELLEBEX_NAG();
                        document.Items = new List<SELLEBEX_POZ>();
                        // Header values come from the first row of the group, while ZRODLO_CEL,
                        // ID_STATUS and STATUS_OPIS are the same constants for every document.
                        document.Header.ZRODLO_CEL = "1";
                        document.Header.ID_MAG = sqlRd["IdMagazynu"].ToString();
                        document.Header.NR_ZAM = sqlRd["NumerZamowienia"].ToString();
                        document.Header.ID_STATUS = 0;
                        document.Header.STATUS_OPIS = "";
                        rowsSELLEBEXNumber++;
                        rowsList.Add(document);
                    }
                    
                    sIdOld = sIdNew;
                    
                    SELLEBEX_POZ item = new SELLEBEX_POZ();
                    // int.Parse throws FormatException when the column text is not an integer,
                    // including the empty string that a database null turns into.
                    item.NR_POZ = int.Parse(sqlRd["IdPozycjiZamowienia"].ToString());

                    rowsSELLEBEXPozNumber++;
                    document.Items.Add(item);
                }

                sqlRd.Close();

                string infoLog = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz.", rowsSELLEBEXNumber, rowsSELLEBEXPozNumber);
                JallelixLogger.Info(infoLog);

                // With no rows, an empty list is still stored under "SELLEBEX" unless the key is
                // already present.
                JallelixLogger.Trace("SELLEBEX - rows number: " + rowsList.Count);
                // An existing "SELLEBEX" entry is left unchanged.
                if (!exportedData.ContainsKey("SELLEBEX")) exportedData.Add("SELLEBEX", rowsList);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }
    }
}
