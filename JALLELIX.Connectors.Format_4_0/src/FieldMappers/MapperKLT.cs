/*
 * Builds the client list from one database query. Rows marked as not to be reported are skipped.
 * Each remaining row becomes a KLT record, with empty columns replaced by fixed defaults.
 * Duplicates, rows with client id "1" and rows named "Sprzedaż detaliczna" are left out. One fixed
 * retail-sale client is then always appended, and the list is stored under the "KLT" key of the
 * shared export dictionary.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperKLT : JALLELIX.Common.Interfaces.IFieldMapper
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
            List<object> dataKLT = new List<object>();

            JallelixLogger.Trace("Client export range type: " + Configuration.ClientExportRangeType);

            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(ref exportedData, "KLT");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                // The timeout comes from configuration, so a slow client query fails only after
                // Configuration.ServerTimeout seconds.
                dbCommand.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                JallelixLogger.Trace("KLT - has rows: " + reader.HasRows);

                while (reader.Read())
                {
                    // The comparison is exact and case-sensitive, so only this precise marker text
                    // in k.pole4 excludes a client.
                    if (reader["k.pole4"].ToString() != "mStore - Nie raportuj") //Wyklucza odbiorcow z wlaczona opcja "Nie raportuj"
                    {

                        KLT newKLT = new KLT();

                        //Uzupelnianie klientow
                        newKLT.ID_MAG = !(Configuration.StoreSymbolAlternative != null && Configuration.StoreSymbolAlternative != string.Empty) ? Configuration.StoreSymbol : Configuration.StoreSymbolAlternative;
                        // An empty client id becomes "1". The filter below then drops that row,
                        // because "1" is reserved for the retail record added after the loop.
                        newKLT.ID_KLT = reader["IdKontrahenta"].ToString() == "" ? "1" : reader["IdKontrahenta"].ToString();
                        newKLT.ID_PLT = reader["IdPlatnika"].ToString() == "" ? "1" : reader["IdPlatnika"].ToString();
                        // NAZWA and SKROT fall back on each other. If both columns are empty, both
                        // fields stay empty.
                        newKLT.NAZWA = reader["NazwaPelna"].ToString() == "" ? reader["NazwaSkrot"].ToString() : reader["NazwaPelna"].ToString();
                        newKLT.SKROT = reader["NazwaSkrot"].ToString() == "" ? reader["NazwaPelna"].ToString() : reader["NazwaSkrot"].ToString();
                        newKLT.ID_KRAJ = reader["IdKraj"].ToString() == "" ? "PL" : reader["IdKraj"].ToString();
                        newKLT.MIASTO = reader["Miejscowosc"].ToString() == "" ? "BRAK" : reader["Miejscowosc"].ToString();
                        newKLT.KOD = reader["KodPocztowy"].ToString() == "" ? "00000" : reader["KodPocztowy"].ToString();
                        newKLT.ULICA = reader["UlicaLokal"].ToString() == "" ? "BRAK" : reader["UlicaLokal"].ToString();
                        newKLT.NR_LOK = "";
                        // The NIP is stored without dashes; an empty one becomes ten zeros.
                        newKLT.NIP = reader["NIP"].ToString().Replace("-", "") == "" ? "0000000000" : reader["NIP"].ToString().Replace("-", "");
                        // From here on, int.Parse and decimal.Parse throw FormatException on an
                        // empty value (such as a database NULL) or a non-numeric one, and a single
                        // such row aborts the whole client export.
                        newKLT.ST_MOB = int.Parse(reader["Zablokowany"].ToString());
                        newKLT.ZABLOKOWANY = int.Parse(reader["Blokowanie"].ToString());
                        newKLT.ID_WALUTA = "PLN";
                        newKLT.LIMIT_KREDYT = decimal.Parse(reader["LimitKredytowy"].ToString());
                        newKLT.LIMIT_SALDO = decimal.Parse(reader["LimitSaldo"].ToString());
                        newKLT.MIN_LOGIST = decimal.Parse(reader["k.Pole5"].ToString());
                        newKLT.PH = reader["IdHandlowca"].ToString();
                        newKLT.PLAT_TERMIN = int.Parse(reader["TerminNaleznosci"].ToString());
                        newKLT.PLAT_METOD = reader["MetodaPlatnosci"].ToString();
                        newKLT.DOST_MIN = int.Parse(reader["k.Pole6"].ToString());
                        newKLT.DOST_NA = int.Parse(reader["k.Pole7"].ToString());
                        newKLT.DOST_DZIEN = reader["k.Pole8"].ToString();
                        newKLT.DOST_LICZ = int.Parse(reader["k.Pole9"].ToString());
                        newKLT.DOST_ROBOCZ = int.Parse(reader["k.Pole10"].ToString());

                        // Only rows that ListContainsChecker does not find already in the list are
                        // added. Rows with id "1" or the retail name are also excluded, so the
                        // fixed record below is the only one carrying them.
                        if (!ListContainsChecker.Contains<KLT>(ref dataKLT, newKLT) && newKLT.ID_KLT != "1" && newKLT.NAZWA != "Sprzedaż detaliczna")
                        {
                            dataKLT.Add(newKLT);
                        }

                    }
                }

                //Sprzedaz detaliczna - Dodanie rekordu na sztywno
                KLT newKLT_detal = new KLT();

                // The retail-sale record is appended once after the loop, even when the query
                // returns no rows. Limits, ZABLOKOWANY, PH and the delivery fields are not
                // assigned here.
                newKLT_detal.ID_MAG = !(Configuration.StoreSymbolAlternative != null && Configuration.StoreSymbolAlternative != string.Empty) ? Configuration.StoreSymbol : Configuration.StoreSymbolAlternative;
                newKLT_detal.ID_KLT = "1";
                newKLT_detal.ID_PLT = "1";
                newKLT_detal.NAZWA = "Sprzedaż detaliczna";
                newKLT_detal.SKROT = "Sprzedaż detaliczna";
                newKLT_detal.ID_KRAJ = "PL";
                newKLT_detal.MIASTO = "BRAK";
                newKLT_detal.KOD = "00000";
                newKLT_detal.ULICA = "BRAK";
                newKLT_detal.NR_LOK = "";
                newKLT_detal.NIP = "0000000000";
                newKLT_detal.ST_MOB = 1;
                newKLT_detal.ID_WALUTA = "PLN";
                newKLT_detal.PLAT_METOD = "1";

                dataKLT.Add(newKLT_detal);





                reader.Close();
                JallelixLogger.Trace("KLT - rows number: " + dataKLT.Count);

                // An existing "KLT" entry is kept unchanged, and this run's list is discarded.
                if (!exportedData.ContainsKey("KLT")) exportedData.Add("KLT", dataKLT);
            }


        }


    }
}
