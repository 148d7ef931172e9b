/*
 * Runs the SELLEBEX query built from the export settings, walks the result rows in order and
 * groups consecutive rows that share IdZamowienia into one SELLEBEX document, with each row
 * becoming one item. The finished list is stored under the "SELLEBEX" key of the shared
 * exportedData dictionary. ExportSettings must be assigned before MapJallelixFields is called,
 * because the query generator reads the stored settings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    // mapper dla dokumentu SELLEBEX
    public class MapperSELLEBEX : IFieldMapper
    {
        /// <summary>
        /// Filled only through the write-only ExportSettings setter and passed to SqlQueryGenerator
        /// together with the "SELLEBEX" kind.
        /// </summary>
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// Reads SELLEBEX query rows and builds one confirmation for each new IdZamowienia.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            Int32 SumDok = 0, SumPoz = 0;
            List<object> SELLEBEXDocList = new List<object>();

            SqlQueryGenerator sqlGen = new SqlQueryGenerator(_exportSettings, "SELLEBEX");
            string sqlText = sqlGen.Generate();
            
            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                var command = new SqlCommand(sqlText, connection);
                // CommandTimeout is given in seconds and taken from configuration; for SqlCommand,
                // 0 means no limit.
                command.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                SqlDataReader sqlDRseg = command.ExecuteReader();
                JallelixLogger.Trace("SELLEBEX - has rows: " + sqlDRseg.HasRows);

                String bufIdZamowienia = String.Empty;
                SELLEBEX Ord = new SELLEBEX();

                while (sqlDRseg.Read())
                {//przeczytywanie kolejnych rekordow z kwerendy

                    String IdZamowienia = sqlDRseg["IdZamowienia"].ToString();

                    // Grouping relies on the query returning the rows of one order next to each
                    // other: ids A, A, B, A give three documents, because the second A opens a new
                    // one.
                    if ((IdZamowienia != bufIdZamowienia))
                    {//jezeli nastapilo przejscie na nowe zamowienie 
                        Ord = new SELLEBEX();
                        Ord.Header = new SELLEBEX_NAG();
                        Ord.Items = new List<SELLEBEX_POZ>();

                        Ord.Header.ZRODLO_CEL = "1";
                        // A non-empty alternative store symbol, then on a single-store export a
                        // non-empty store symbol, takes precedence over the symbol from the query.
                        Ord.Header.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(sqlDRseg["SymbolMagazynu"].ToString());

                        Ord.Header.NR_ZAM = sqlDRseg["NumerZamowienia"].ToString();
                        Ord.Header.ID_STATUS = 0;
                        Ord.Header.STATUS_OPIS = "";
                        // The document is added to the list as soon as it is opened, so items
                        // appended later through Ord still reach it by reference.
                        SumDok++;
                        SELLEBEXDocList.Add(Ord);
                    }
                    
                    bufIdZamowienia = IdZamowienia;

                    SELLEBEX_POZ item = new SELLEBEX_POZ();

                    // Int32.Parse throws on text that is not a whole number in Int32 range, and
                    // the exception leaves the method before exportedData is touched.
                    item.NR_POZ = Int32.Parse(sqlDRseg["IdPozycjiZamowienia"].ToString());

                    SumPoz++;
                    Ord.Items.Add(item);
                }

                sqlDRseg.Close();

                JallelixLogger.Info(String.Format("Suma RPS: {0}-il.dok., {1}-il.poz.", SumDok, SumPoz));
                JallelixLogger.Trace("SELLEBEX - rows number: " + SELLEBEXDocList.Count);
                // An existing SELLEBEX entry is kept and the new list is dropped.
                if (!exportedData.ContainsKey("SELLEBEX"))
                {
                    exportedData.Add("SELLEBEX", SELLEBEXDocList);
                }
            }
        }
        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }
    }
}
