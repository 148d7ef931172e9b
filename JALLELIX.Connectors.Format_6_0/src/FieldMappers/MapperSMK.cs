/*
 * Groups the rows of the SQL text that SqlQueryGenerator returns for "SMK" into SMK objects,
 * opening a new one whenever IdDokumentuHandlowego differs from the previous row's. Each row adds
 * one SMK_POZ to the current object's Items, so an SMK has as many items as it had consecutive
 * rows. A summary line is logged at Info level after the reader closes. The list is stored under
 * "SMK" only if that key is absent.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_6_0.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class MapperSMK : IFieldMapper
    {
        /// <summary>
        /// It is passed to the query generator, so ExportSettings must be set before
        /// MapJallelixFields runs.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Same label-to-column translation as in MapperSAL: known labels map to ka., katree. or a.
        /// columns and any other text is returned as is.
        /// </summary>
        private string _productFieldIdent  // Ustawianie z jakiego pola pobierane bedzie Pozycja1
        {
            get
            {
                string pfi = JALLELIX.Common.JallelixConf.Configuration.ProductFieldIdent;
                if (pfi == "Nazwa kategorii") { return "ka.Nazwa"; }
                else if (pfi == "Kategoria wielopoziomowa") { return "katree.Nazwa"; }
                else if (pfi == "Wyroznik") { return "a.wyroznik"; }
                else if (pfi == "Producent") { return "a.producent"; }
                else if (pfi == "Pole1") { return "a.pole1"; }
                else if (pfi == "Pole2") { return "a.pole2"; }
                else if (pfi == "Pole3") { return "a.pole3"; }
                else if (pfi == "Pole4") { return "a.pole4"; }
                else if (pfi == "Pole5") { return "a.pole5"; }
                else if (pfi == "Pole6") { return "a.pole6"; }
                else if (pfi == "Pole7") { return "a.pole7"; }
                else if (pfi == "Pole8") { return "a.pole8"; }
                else if (pfi == "Pole9") { return "a.pole9"; }
                else if (pfi == "Pole10") { return "a.pole10"; }
                else { return pfi; }
            }
        }

        /// <summary>
        /// Maps JALLELIX Format 6.0 fields for SMK - OPTIMISED
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // ilDokSMK rises once per new document and ilPozSMK once per row read.
            int ilDokSMK = 0;
            int ilPozSMK = 0;
            decimal ilSztSMK = 0;
            decimal wartDokSMK = 0;
            decimal wartPozSMK = 0;
            decimal wartPozKorSMK = 0;
            decimal wartPozMinusKorSMK = 0;

            List<object> resultList = new List<object>();
            string strQuery = new SqlQueryGenerator(_exportSettings, "SMK").Generate();

            using (SqlConnection conn = new SqlConnection(JALLELIX.Common.JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand mqMasterQuery = new SqlCommand(strQuery, conn);
                mqMasterQuery.CommandTimeout = JALLELIX.Common.JallelixConf.Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader rd = mqMasterQuery.ExecuteReader();
                JALLELIX.Common.Helpers.JallelixLogger.Trace("SMK - has rows: " + rd.HasRows.ToString());

                // Starting from an empty previous id makes the first row open a new SMK whenever
                // its id is non-empty.
                string idDokumentu = string.Empty;
                string idDokumentuOld = string.Empty;
                SMK smk = new SMK();
                while (rd.Read())
                {
                    //zmienne pomocnicze do optymalizacji
                    idDokumentu = rd["IdDokumentuHandlowego"].ToString();

                    // Only adjacent rows are merged: ids 7, 7, 8, 7 give three SMK objects with
                    // two, one and one items.
                    if (idDokumentu != idDokumentuOld)
                    {
                        smk = new SMK
                        {
                            Header = new SMK_NAG(),
                            Items = new List<SMK_POZ>()
                        };
                        ilDokSMK = ilDokSMK + 1;
                        resultList.Add(smk);
                    }
                    idDokumentuOld = idDokumentu;
                    SMK_POZ smk_poz = new SMK_POZ(); // ustalanie pol dodatkowych: Instantce z klasy = klasa nazwa(zmiena jedynie dla odroznienia od smk)
                    // Each row adds exactly one item to the SMK most recently opened.
                    ilPozSMK = ilPozSMK + 1;
                    smk.Items.Add(smk_poz); // wysyła nowa pozycje do .Items
                }
                rd.Close();

                // The summary is logged at Info level after the reader is closed.
                string SMKSammary = string.Format("Suma SMK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.dok., {4}-wart.poz., {5}-wart.poz.kor., {6}-wart.poz.-kor.", ilDokSMK, ilPozSMK, ilSztSMK, wartDokSMK, wartPozSMK, wartPozKorSMK, wartPozMinusKorSMK);
                JALLELIX.Common.Helpers.JallelixLogger.Info(SMKSammary);

                JALLELIX.Common.Helpers.JallelixLogger.Trace("SMK - rows number: " + resultList.Count.ToString());
                // An existing SMK entry is kept and this list is discarded.
                if (!exportedData.ContainsKey("SMK")) exportedData.Add("SMK", resultList);   
            }            
         }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
    }
}
