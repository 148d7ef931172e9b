using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    /// <summary>
    /// Builds the SELLEBEX record set from rows of one query; rows belonging to the same order must
    /// arrive consecutively, since a new header is started only when the order id changes.
    /// </summary>
    public class MapperSELLEBEX : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Setter dla obiektu z parametrami eksportu
        /// </summary>
        public ExportSettingsType ExportSettings
        {
            set
            {
                this._exportSettings = value;
            }
        }

        /// <summary>
        /// Mapowanie pól JALLELIX na pola wg formatu pliku eksportu
        /// </summary>
        /// <param name="exportedData">Dane wejściowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            int countHeader = 0;
            int countItems = 0;

            List<object> dataSELLEBEX = new List<object>();

            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(this._exportSettings, "SELLEBEX");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                dbCommand.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                JallelixLogger.Trace("SELLEBEX - has rows: " + reader.HasRows);

                // Empty start value means the first row always opens a new header, unless its
                // order id is itself empty.
                string currId = string.Empty;
                string lastId = string.Empty;

                SELLEBEX newSELLEBEX = new SELLEBEX();

                while (reader.Read())
                {
                    // Order id taken as text; comparison with the previous row's id is an ordinal
                    // string comparison.
                    currId = reader["IdZamowienia"].ToString();

                    if (currId != lastId)
                    {
                        newSELLEBEX = new SELLEBEX();
                        newSELLEBEX.Header = new SELLEBEX_NAG();

                        newSELLEBEX.Header.ZRODLO_CEL = "1";

                        // Store symbol precedence: a non-empty alternative symbol wins; then a
                        // single-store export gives the configured StoreSymbol, and the row's
                        // SymbolMagazynu when that is empty or all stores are exported.
                        newSELLEBEX.Header.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
                        newSELLEBEX.Header.NR_ZAM = reader["NumerZamowienia"].ToString();                     

                        newSELLEBEX.Header.ID_STATUS = 0;
                        newSELLEBEX.Header.STATUS_OPIS = "";

                        dataSELLEBEX.Add(newSELLEBEX);
                        countHeader++;
                    }

                    lastId = currId;

                    SELLEBEX_POZ newSELLEBEX_POZ = new SELLEBEX_POZ();

                    //Uzupelnianie pozycji
                    newSELLEBEX_POZ.NR_POZ = int.Parse(reader["IdPozycjiZamowienia"].ToString());
                    newSELLEBEX.Items.Add(newSELLEBEX_POZ);

                    countItems++;
                }

                reader.Close();

                // Counters are logged here as the document and position totals for this set.
                string logInfo = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz.",
                    countHeader, countItems);


                JallelixLogger.Info(logInfo);

                JallelixLogger.Trace("SELLEBEX - rows number: " + dataSELLEBEX.Count);

                // An existing SELLEBEX entry is kept as is; this run's list is then discarded.
                if (!exportedData.ContainsKey("SELLEBEX")) exportedData.Add("SELLEBEX", dataSELLEBEX);
            }

        }



    }
}
