/*
 * Reads the rows of a query that SqlQueryGenerator builds for "SMK" from the ExportSettings value.
 * Consecutive rows with the same IdDokumentuHandlowego are grouped into one SMK document, with one
 * SMK_POZ per row. The method then logs the counts and stores the document list under the "SMK"
 * key of exportedData. The connection opened here is closed when the using block ends.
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
    public class MapperSMK : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        private string _productFieldIdent
        {
            get
            {
                string identyfier = Configuration.ProductFieldIdent;
                if (identyfier == "Nazwa kategorii") return "ka.Nazwa";
                else if (identyfier == "Kategoria wielopoziomowa") return "katree.Nazwa";
                else if (identyfier == "Wyroznik") return "a.wyroznik"; 
                else if (identyfier == "Producent") return "a.producent"; 
                else if (identyfier == "Pole1") return  "a.pole1";
                else if (identyfier == "Pole2") return "a.pole2"; 
                else if (identyfier == "Pole3") return "a.pole3"; 
                else if (identyfier == "Pole4") return "a.pole4";
                else if (identyfier == "Pole5") return "a.pole5";
                else if (identyfier == "Pole6") return "a.pole6";
                else if (identyfier == "Pole7") return "a.pole7";
                else if (identyfier == "Pole8") return "a.pole8";
                else if (identyfier == "Pole9") return "a.pole9";
                else if (identyfier == "Pole10") return "a.pole10";
                else return identyfier;
            }
        }

        /// <summary>
        /// Opens a new connection from Configuration.ConnectionString and uses
        /// Configuration.ServerTimeout as the command timeout. With no rows, an empty list is still
        /// added under "SMK" unless the key already exists.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            int rowsSMKNumber = 0;
            int rowsSMKPozNumber = 0;
            decimal quantitySMK = 0;
            decimal wartDocSMK = 0;
            decimal wartPosSMK = 0;
            decimal wartPosCorrSMK = 0;
            decimal wartKorPosSMK = 0;
            List<object> rowsList = new List<object>();
            string query = (new SqlQueryGenerator(_exportSettings, "SMK")).Generate();
            using (SqlConnection sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(query, sqlConnection);
                sqlCommand.CommandTimeout = Configuration.ServerTimeout;
                sqlConnection.Open();
                SqlDataReader sqlRd = sqlCommand.ExecuteReader();
                JallelixLogger.Trace("SMK - has rows: " + sqlRd.HasRows);
                string sIdNew = string.Empty;
                string sIdOld = string.Empty;
                FileStruct.SMK document = new FileStruct.SMK();

                while (sqlRd.Read())
                {
                    sIdNew = sqlRd["IdDokumentuHandlowego"].ToString();
                    // A change of document id starts a new document. Since only the previous row
                    // is compared, ids 7, 7, 8, 7 yield three documents holding two, one and one
                    // items, and the counters end at 3 and 4.
                    if (sIdNew != sIdOld)
                    {
                        document = new FileStruct.SMK();
                        document.Header = new SMK_NAG();
                        document.Items = new List<SMK_POZ>();
                        rowsSMKNumber++;
                        // The document is added to the list before its items, so later rows of the
                        // group land in the object that is already listed.
                        rowsList.Add(document);
                     }

                    sIdOld = sIdNew;
                    
                    SMK_POZ item = new SMK_POZ();
                    
                    rowsSMKPozNumber++;
                    document.Items.Add(item);
                }

                sqlRd.Close();

                string infoLog = string.Format("Suma SMK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.dok., {4}-wart.poz., {5}-wart.poz.kor., {6}-wart.poz.-kor.", rowsSMKNumber, rowsSMKPozNumber, quantitySMK, wartDocSMK, wartPosSMK, wartPosCorrSMK, wartKorPosSMK);
                JallelixLogger.Info(infoLog);

                JallelixLogger.Trace("SMK - rows number: " + rowsList.Count);
                // An existing "SMK" entry is kept, and the list built here is dropped.
                if (!exportedData.ContainsKey("SMK")) exportedData.Add("SMK", rowsList);
            }

        }
        
        /// <summary>
        /// Write-only; the value is read when MapJallelixFields builds its query, so it has to be
        /// set first.
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }
    }
}
