using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_6_0.FileStruct;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    /// <summary>
    /// Builds order-fulfilment (SELLEBEX) responses from database rows grouped by order id.
    /// </summary>
    public class MapperSELLEBEX : IFieldMapper
    {
        ExportSettingsType _exportSettings;

        /// <summary>
        /// The rows must arrive ordered by IdZamowienia, because a new document starts only when
        /// the id differs from the previous row's.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<String, List<Object>> exportedData)
        {
            int responseCount = 0;
            int lineCount = 0;
            List<Object> dataRows = new List<Object>();

            // The query text comes from the export settings, so ExportSettings must be set before
            // this method is called.
            String sqlStr = new SqlQueryGenerator(_exportSettings, "SELLEBEX").Generate();

            using (SqlConnection sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand sqlCommand = new SqlCommand(sqlStr, sqlConnection);
                // The server timeout comes from configuration, so long-running queries are
                // governed by that setting.
                sqlCommand.CommandTimeout = Configuration.ServerTimeout;
                sqlConnection.Open();

                SqlDataReader dataReader = sqlCommand.ExecuteReader();
                JallelixLogger.Trace("SELLEBEX - has rows: " + dataReader.HasRows.ToString());

                String idZamStr = String.Empty; // id konkretnego zamówienia, do porównywania
                String idZamStrCurrent = String.Empty; // id aktualnego zamówienia z bazy danych

                //Klasa zawierająca informacje o wczytanym SELLEBEX
                SELLEBEX currentSELLEBEX = new Format_6_0.FileStruct.SELLEBEX();

                // An empty result leaves the SELLEBEX entry with an empty list; an existing "SELLEBEX" key
                // is never overwritten.
                while (dataReader.Read())
                {
                    idZamStrCurrent = dataReader["IdZamowienia"].ToString();

                    // sprawdzenie czy to jest nowy dokument
                    if (idZamStrCurrent != idZamStr)
                    {
                        // The header is filled from the first row of each order only; later rows
                        // of the same order add items.
                        currentSELLEBEX = new Format_6_0.FileStruct.SELLEBEX();
                        currentSELLEBEX.Header = new FileStruct.SELLEBEX_NAG();
                        currentSELLEBEX.Items = new List<SELLEBEX_POZ>();

                        // Source/target is fixed at "1", and status 0 with an empty description is
                        // sent for every order.
                        currentSELLEBEX.Header.ZRODLO_CEL = "1";
                        currentSELLEBEX.Header.ID_MAG = dataReader["IdMagazynu"].ToString();
                        currentSELLEBEX.Header.NR_ZAM = dataReader["NumerZamowienia"].ToString();
                        currentSELLEBEX.Header.ID_STATUS = 0;
                        currentSELLEBEX.Header.STATUS_OPIS = "";

                        dataRows.Add(currentSELLEBEX);
                        responseCount++;
                    }

                    //Wyciąganie zmiennej idZamStr
                    idZamStr = idZamStrCurrent;

                    // dodawanie pozycji
                    SELLEBEX_POZ line = new SELLEBEX_POZ();

                    // int.Parse throws on a null or non-numeric position id, which aborts the
                    // whole export.
                    line.NR_POZ = int.Parse(dataReader["IdPozycjiZamowienia"].ToString());

                    // Counts every row read, so the logged line total equals the row count of the
                    // query.
                    lineCount++;

                    currentSELLEBEX.Items.Add(line);
                }
                dataReader.Close();

                String retStatus = String.Format("Suma RPS: {0}-il.dok., {1}-il.poz.", responseCount, lineCount);

                JallelixLogger.Info(retStatus);
                JallelixLogger.Trace("SELLEBEX - rows number: " + dataRows.Count.ToString());

                // All SELLEBEX documents go into one file under a single key.
                if (!exportedData.ContainsKey("SELLEBEX")) exportedData.Add("SELLEBEX", dataRows); // wszystki SELLEBEX trzeba zapakować do jednego pliku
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
