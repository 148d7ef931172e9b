/*
 * Builds the sales report for an inquiry. Each row from the "RPK" query becomes its own report
 * entry, with a header copied from the export settings and one position holding document type,
 * date, client, currency, quantities and net value. The query generator and the headers both read
 * _exportSettings, so ExportSettings must be set before MapJallelixFields runs. Running totals of
 * documents, positions, quantity and value are logged once the reader is exhausted. The list is
 * stored under "RPK" unless that key already exists.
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
    /// Mapper pliku RPK
    /// </summary>
    public class MapperRPK: IFieldMapper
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
            // Every row produces one header with exactly one position, so sumDocument and sumItem
            // advance together and both end equal to the row count.
            int sumDocument = 0;
            int sumItem = 0;
            decimal sumQuantity = 0;
            decimal sumValue = 0;

            List<object> dataRPK = new List<object>();

            string sqlQuery = new SqlQueryGenerator(_exportSettings, "RPK").Generate(); //tworzenie zapytania SQL

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))  //łączenie się z serwerem
            {
                SqlCommand command = new SqlCommand(sqlQuery, connection);
                command.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();  // wysyłanie zapytania po dane

                JallelixLogger.Trace("RPK - has rows: " + reader.HasRows.ToString());
                RPK rpk = new RPK();

                while (reader.Read()) // pętla odczytująca kolejne zwracane rekordy z bazy
                {
                    // Mapowanie danych struktury RPK
                    rpk = new RPK();
                    rpk.Header = new RPK_NAG();
                    rpk.Items = new List<RPK_POZ>();
                    // The ID_ASK value is the answered inquiry's id on every header.
                    rpk.Header.ID_ASK = _exportSettings.IdAsk;
                    // The reported period is the DateFrom to DateTo range from the settings,
                    // identical on every header.
                    rpk.Header.DATA_OD = _exportSettings.DateFrom;
                    rpk.Header.DATA_DO = _exportSettings.DateTo;

                    dataRPK.Add(rpk);

                    RPK_POZ rpkitem = new RPK_POZ();

                    // With all-store export off, every position carries the configured store
                    // symbol; otherwise the store comes from each row's SymbolMagazynu column.
                    if (!Configuration.AllStoreExport)
                        rpkitem.ID_MAG = Configuration.StoreSymbol;
                    else
                    {
                        rpkitem.ID_MAG = reader["SymbolMagazynu"].ToString();
                    }

                    rpkitem.ID_KAT_ASO = "TOTAL_PIWO";

                    // Document signatures map to report types: FV to FK, FVk to KFA, PR to PA, PRk
                    // to KPA, and any other signature falls back to FK. Every branch reads the
                    // same date and client columns. The date is parsed from its string form using
                    // the current culture.
                    switch (reader["SygnaturaDokumentu"].ToString()) //FV mapowanie faktura sprzedaży
                    {
                        case "FV":
                            rpkitem.ID_TYP = "FK";
                            rpkitem.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            rpkitem.ID_KLT = reader["IdKontrahenta"].ToString();
                            break;
                        case "FVk"://mapowanie faktura-korekta sprzedaży
                            rpkitem.ID_TYP = "KFA";
                            rpkitem.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            rpkitem.ID_KLT = reader["IdKontrahenta"].ToString();
                            break;
                        case "PR"://mapowanie paragon
                            rpkitem.ID_TYP = "PA";
                            rpkitem.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            rpkitem.ID_KLT = reader["IdKontrahenta"].ToString();
                            break;
                        case "PRk"://mapowanie paragon-korekta                        
                            rpkitem.ID_TYP = "KPA";
                            rpkitem.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            rpkitem.ID_KLT = reader["IdKontrahenta"].ToString();
                            break;
                        default:
                            rpkitem.ID_TYP = "FK";
                            rpkitem.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            rpkitem.ID_KLT = reader["IdKontrahenta"].ToString();
                            break;
                    }

                    // Source and category values are constants, and an empty currency becomes
                    // "PLN". Quantities and net value are parsed as decimals, so a NULL in any of
                    // them throws FormatException and stops the export.
                    rpkitem.ZRODLO_CEL = "GrupaCalvilio";
                    rpkitem.ID_WALUTA = reader["Waluta"].ToString() == string.Empty ? "PLN" : reader["Waluta"].ToString();
                    rpkitem.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    rpkitem.ILOSC_KAT = decimal.Parse(reader["IloscKat"].ToString());
                    rpkitem.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());

                    sumDocument++;
                    sumItem++;
                    sumQuantity += rpkitem.ILOSC;
                    sumValue += rpkitem.WART_NETTO;

                    rpk.Items.Add(rpkitem);
                }

                reader.Close();

                // Example: two rows with quantities 5 and 3 and net values 10.00 and 6.00 log 2
                // documents, 2 positions, 8 pieces and 16.00.
                string summaryInfo = string.Format("Suma RPK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.poz.", sumDocument, sumItem, sumQuantity, sumValue);
                JallelixLogger.Info(summaryInfo);
                JallelixLogger.Trace("RPK - rows number: " + dataRPK.Count.ToString());

                // An existing "RPK" entry is kept and these reports are discarded.
                if (!exportedData.ContainsKey("RPK"))
                    exportedData.Add("RPK", dataRPK);
            }
        }

    }
}
