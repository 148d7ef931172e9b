/*
 * Builds the dictionary entries (SLO) that describe codes used in other files: payment forms,
 * producers and units. Each entry is tagged with the field name it explains and the configured
 * store symbol. MapJallelixFields recreates the shared _dataSLO list and then fills it through the
 * private helpers in a fixed order, so the helpers must run only after that list exists. Each
 * helper opens its own connection to the configured database. Unlike the other mappers, an
 * existing "SLO" entry is extended with these records instead of being left alone.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    /// <summary>
    /// Mapper tabel SLO
    /// </summary>
    public class MapperSLO : IFieldMapper
    {
        private ExportSettingsType _exportSettings = null;
        /// <summary>
        /// Shared between MapJallelixFields and the helpers. It is replaced with a new list on
        /// every call, so the checks below only see entries from the current run.
        /// </summary>
        private List<object> _dataSLO = null;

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
            _dataSLO = new List<object>();

            // Payment forms go first, then producers, then units, which fixes the order of records
            // in the SLO list.
            Map_ID_FOR_PLT();

            // With all-producer export on, producers come from the SLO_ID_PROD query plus the
            // configured default manufacturer. Otherwise the overload called below adds nothing,
            // because it checks the same flag, and only the default-manufacturer entry built after
            // it is added for ID_PROD.
            if (Configuration.AllProducentsExport)
            {
                Map_ID_PROD();
            }

            if (!Configuration.AllProducentsExport)
            {
                Map_ID_PROD(ref exportedData);

                // This is the same default-manufacturer record that Map_ID_PROD() appends in the
                // other branch.
                SLO item = new SLO()
                {
                    ID_MAG = Configuration.StoreSymbol,
                    NAZWA_POLA = "ID_PROD",
                    IDENTYFIKATOR = Configuration.DefaultManufacturer,
                    NAZWA = Configuration.DefaultManufacturer
                };

                _dataSLO.Add(item);
            }

            Map_ID_JED();

            JallelixLogger.Trace("SLO - rows number: " + _dataSLO.Count.ToString());
            // When an earlier step already stored "SLO", these records are appended to that list.
            // The duplicate checks here only look inside _dataSLO, so equal entries from both runs
            // can sit side by side.
            if (!exportedData.ContainsKey("SLO"))
                exportedData.Add("SLO", _dataSLO);
            else
                exportedData["SLO"].AddRange(_dataSLO);
        }

        /// <summary>
        /// Mapowanie slownika dla pola ID_JED
        /// </summary>
        private void Map_ID_JED()
        {
            // Each unit row gives an entry whose identifier is IdJednostki and whose name is the
            // Skrot column. ListContainsChecker prevents adding one that is already in the list.
            string sqlQuery = new SqlQueryGenerator("SLO_ID_JED").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(sqlQuery, connection);
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    // Mapowanie danych struktury SLO
                    SLO item = new SLO()
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        NAZWA_POLA = "ID_JED",
                        IDENTYFIKATOR = reader["IdJednostki"].ToString(),
                        NAZWA = reader["Skrot"].ToString()
                    };

                    if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, item))
                        _dataSLO.Add(item);
                }

                reader.Close();
            }
        }

        /// <summary>
        /// Mapowanie slownika dla pola ID_JED
        /// </summary>
        private void Map_ID_JED_A(ref Dictionary<string, List<object>> exportedData)
        {
            foreach (var item in exportedData["ASO"])
            {
                ASO dataItem = item as ASO;

                // Mapowanie danych struktury SLO
                SLO sloItem = new SLO
                {
                    ID_MAG = dataItem.ID_MAG,
                    NAZWA_POLA = "ID_JED",
                    IDENTYFIKATOR = dataItem.ID_JED,
                    NAZWA = dataItem.SKROT
                };

                if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, sloItem))
                    _dataSLO.Add(sloItem);
            }
        }

        /// <summary>
        /// Mapowanie slownika dla pola ID_PROD - wszyscy producenci
        /// </summary>
        private void Map_ID_PROD(ref Dictionary<string, List<object>> exportedData)
        {
            if (Configuration.AllProducentsExport)
            {
                foreach (var item in exportedData["ASO"])
                {
                    ASO dataItem = item as ASO;

                    // Mapowanie danych struktury SLO
                    SLO sloItem = new SLO
                    {
                        ID_MAG = dataItem.ID_MAG,
                        NAZWA_POLA = "ID_PROD",
                        IDENTYFIKATOR = dataItem.ID_PROD,
                        NAZWA = dataItem.ID_PROD
                    };

                    if (!ListContainsChecker.Contains<SLO>(ref _dataSLO, sloItem))
                        _dataSLO.Add(sloItem);
                }
            }
        }

        /// <summary>
        /// Mapowanie slownika dla pola ID_PROD
        /// </summary>
        private void Map_ID_PROD()
        {
            // Producer identifiers and names come straight from the query. Duplicates are filtered
            // with List.Contains, which uses the SLO type's equality rather than
            // ListContainsChecker.
            string sqlQuery = new SqlQueryGenerator("SLO_ID_PROD").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(sqlQuery, connection);
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    // Mapowanie danych struktury SLO
                    SLO item = new SLO()
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        NAZWA_POLA = "ID_PROD",
                        IDENTYFIKATOR = reader["IdentyfikatorProd"].ToString(),
                        NAZWA = reader["NazwaProd"].ToString()
                    };

                    if (!_dataSLO.Contains(item))
                        _dataSLO.Add(item);
                }

                reader.Close();

                // The default manufacturer is added after the query rows unless an equal entry is
                // already present, so ID_PROD ends with at least one entry.
                SLO defaultItem = new SLO()
                {
                    ID_MAG = Configuration.StoreSymbol,
                    NAZWA_POLA = "ID_PROD",
                    IDENTYFIKATOR = Configuration.DefaultManufacturer,
                    NAZWA = Configuration.DefaultManufacturer
                };

                if (!_dataSLO.Contains(defaultItem))
                    _dataSLO.Add(defaultItem);
            }
        }

        /// <summary>
        /// Mapowanie slownika dla pola ID_FOR_PLT
        /// </summary>
        private void Map_ID_FOR_PLT()
        {
            // Payment forms use NazwaFormy as both identifier and name.
            string sqlQuery = new SqlQueryGenerator("SLO_ID_FOR_PLT").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(sqlQuery, connection);
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    // Mapowanie danych struktury SLO
                    SLO item = new SLO()
                    {
                        ID_MAG = Configuration.StoreSymbol,
                        NAZWA_POLA = "ID_FOR_PLT",
                        IDENTYFIKATOR = reader["NazwaFormy"].ToString(),
                        NAZWA = reader["NazwaFormy"].ToString()
                    };

                    if (!_dataSLO.Contains(item))
                        _dataSLO.Add(item);
                }

                reader.Close();

                // A fixed entry with identifier and name "0" is added after the query rows, which
                // keeps at least one ID_FOR_PLT value even when the query returns nothing.
                SLO defaultItem = new SLO()
                {
                    ID_MAG = Configuration.StoreSymbol,
                    NAZWA_POLA = "ID_FOR_PLT",
                    IDENTYFIKATOR = "0",
                    NAZWA = "0"
                };

                if (!_dataSLO.Contains(defaultItem))
                    _dataSLO.Add(defaultItem);
            }
        }
    }
}
