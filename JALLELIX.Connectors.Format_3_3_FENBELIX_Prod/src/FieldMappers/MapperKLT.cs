/*
 * Exports the client list. Rows from the "KLT" query are filtered to VAT payers, blank columns get
 * placeholder values, duplicates are dropped, and one fixed retail-sale client is added at the
 * end. The store column takes the alternative store symbol when it is set and non-empty, otherwise
 * the main symbol. The finished list goes under "KLT" only when that key is absent.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Mapper pliku KLT
    /// </summary>
    public class MapperKLT: IFieldMapper
    {
        private ExportSettingsType _exportSettings = null;

        public ExportSettingsType ExportSettings
        {
            set
            {
                _exportSettings = value;
            }
        }
        /// <summary>
        /// Implementacja metody do mapowania danych z bazy do obiektów reprezentujących struktury pliku eksportu.
        /// </summary>
        /// <param name="exportedData">dictionary pliki oraz odpowiadające im dane</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            List<object> dataKLT = new List<object>();

            JallelixLogger.Trace("Client export range type: " + Configuration.ClientExportRangeType.ToString());

            string sqlQuery = new SqlQueryGenerator(ref exportedData, "KLT").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(sqlQuery, connection);
                // The configured server timeout applies to this query; without this line the
                // SqlCommand default of 30 seconds would apply.
                command.CommandTimeout = Configuration.ServerTimeout;

                connection.Open();
                SqlDataReader reader = command.ExecuteReader();

                JallelixLogger.Trace("KLT - has rows: " + reader.HasRows.ToString());

                KLT item;
                while (reader.Read())
                {
                    // Only clients whose PlatnikVat equals 1 are exported. A NULL in that column
                    // makes int.Parse throw.
                    if (int.Parse(reader["PlatnikVat"].ToString()) == 1)
                    {
                        // Blank columns get placeholders: an empty client or payer id becomes "1",
                        // country becomes "PL", city and street become "BRAK", and postcode
                        // becomes "00000". Full and short names fall back to each other. NIP loses
                        // its dashes, so "123-456-78-90" becomes "1234567890", and an empty NIP
                        // becomes ten zeros. Zablokowany must parse as an integer.
                        item = new KLT()
                        {
                            ID_MAG = Configuration.StoreSymbolAlternative == null || Configuration.StoreSymbolAlternative == string.Empty ? Configuration.StoreSymbol : Configuration.StoreSymbolAlternative,
                            ID_KLT = reader["IdKontrahenta"].ToString() == string.Empty ? "1" : reader["IdKontrahenta"].ToString(),
                            ID_PLT = reader["IdPlatnika"].ToString() == string.Empty ? "1" : reader["IdPlatnika"].ToString(),
                            NAZWA = reader["NazwaPelna"].ToString() == string.Empty ? reader["NazwaSkrot"].ToString() : reader["NazwaPelna"].ToString(),
                            SKROT = reader["NazwaSkrot"].ToString() == string.Empty ? reader["NazwaPelna"].ToString() : reader["NazwaSkrot"].ToString(),
                            ID_KRAJ = reader["IdKraj"].ToString() == string.Empty ? "PL" : reader["IdKraj"].ToString(),
                            MIASTO = reader["Miejscowosc"].ToString() == string.Empty ? "BRAK" : reader["Miejscowosc"].ToString(),
                            KOD = reader["KodPocztowy"].ToString() == string.Empty ? "00000" : reader["KodPocztowy"].ToString(),
                            ULICA = reader["UlicaLokal"].ToString() == string.Empty ? "BRAK" : reader["UlicaLokal"].ToString(),
                            NR_LOK = "",
                            NIP = reader["NIP"].ToString().Replace("-", "") == string.Empty ? "0000000000" : reader["NIP"].ToString().Replace("-", ""),
                            ST_MOB = int.Parse(reader["Zablokowany"].ToString())
                        };

                        // Rows with client id "1" or the retail name are skipped, so only the
                        // record appended after the loop carries them. A blank IdKontrahenta was
                        // turned into "1" above, so such rows are dropped too. ListContainsChecker
                        // keeps duplicates out.
                        if (!ListContainsChecker.Contains<KLT>(ref dataKLT, item) && (item.ID_KLT != "1" && item.NAZWA != "Sprzedaż detaliczna"))
                            dataKLT.Add(item);
                    }
                }

                // The retail-sale client is appended even when the query returns no rows, so the
                // list is never empty. It is marked with ST_MOB 1.
                item = new KLT()
                {
                    ID_MAG = Configuration.StoreSymbolAlternative == null || Configuration.StoreSymbolAlternative == string.Empty ? Configuration.StoreSymbol : Configuration.StoreSymbolAlternative,
                    ID_KLT = "1",
                    ID_PLT = "1",
                    NAZWA = "Sprzedaż detaliczna",
                    SKROT = "Sprzedaż detaliczna",
                    ID_KRAJ = "PL",
                    MIASTO = "BRAK",
                    KOD = "00000",
                    ULICA = "BRAK",
                    NR_LOK = "",
                    NIP = "0000000000",
                    ST_MOB = 1
                };

                dataKLT.Add(item);

                reader.Close();

                JallelixLogger.Trace("KLT - rows number: " + dataKLT.Count.ToString());
                // An existing "KLT" entry wins and this list is discarded.
                if (!exportedData.ContainsKey("KLT"))
                    exportedData.Add("KLT", dataKLT);
            }
        }
    }
}
