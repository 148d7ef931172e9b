/*
 * Builds the CUS customer list for the export. It runs the SQL text produced by SqlQueryGenerator
 * for "CUS" and turns each VAT-payer row into a CUS record, filling empty columns with fixed
 * placeholders. It skips duplicates and anything that looks like the retail customer, then appends
 * one fixed retail record with id "1", which SAL headers use for receipts and non-VAT payers. The
 * list goes into the shared exportedData dictionary under "CUS" only when that key is absent, so a
 * repeated call keeps the first result.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_6_0.FileStruct;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class MapperCUS : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Maps JALLELIX Format 6.0 fields for CUS.
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Records are held as object so the list matches the List<object> values of
            // exportedData.
            List<object> resultList = new List<object>();

            JALLELIX.Common.Helpers.JallelixLogger.Trace("Client export range type: " + JALLELIX.Common.JallelixConf.Configuration.ClientExportRangeType.ToString());

                // The generator gets the shared dictionary by reference and the section name, and
                // the returned query must yield every column read in the loop below (PlatnikVat,
                // IdKontrahenta, IdPlatnika, NazwaPelna, NazwaSkrot, IdKraj, Miejscowosc,
                // KodPocztowy, UlicaLokal, NIP, Zablokowany, Wojewodztwo).
                string strQuery = new SqlQueryGenerator(ref exportedData, "CUS").Generate();

                // Execute query
                using (SqlConnection conn = new SqlConnection(JALLELIX.Common.JallelixConf.Configuration.ConnectionString))
                {
                    SqlCommand mqMasterQuery = new SqlCommand(strQuery, conn);
                    // SqlCommand.CommandTimeout is in seconds, so ServerTimeout is read as a
                    // number of seconds.
                    mqMasterQuery.CommandTimeout = JALLELIX.Common.JallelixConf.Configuration.ServerTimeout;
                    conn.Open();
                    SqlDataReader rd = mqMasterQuery.ExecuteReader();
                    JALLELIX.Common.Helpers.JallelixLogger.Trace("CUS - has rows: " + rd.HasRows.ToString());

                    // Get results
                    while (rd.Read())
                    {
                        // Only rows whose PlatnikVat parses to 1 become customers and any other
                        // number is skipped; a null column turns into an empty string, which
                        // int.Parse rejects, ending the whole mapping with an exception.
                        if (int.Parse(rd["PlatnikVat"].ToString()) == 1)
                        {
                            // BRANCH_ID takes StoreSymbolAlternative when it is non-null and
                            // non-empty, else StoreSymbol. Empty columns get placeholders: ids
                            // "1", country "PL", postal code "00000", city and street "BRAK", TIN
                            // "0000000000". Each customer name falls back to the other one. Dashes
                            // are removed from the NIP before the emptiness test, so
                            // "123-456-78-90" becomes "1234567890". ACTIVITY inverts Zablokowany:
                            // 0 gives 1, any other number gives 0.
                            CUS cus = new CUS
                            {
                                BRANCH_ID = (JALLELIX.Common.JallelixConf.Configuration.StoreSymbolAlternative == null || JALLELIX.Common.JallelixConf.Configuration.StoreSymbolAlternative == string.Empty) 
                                                                                                                         ? JALLELIX.Common.JallelixConf.Configuration.StoreSymbol 
                                                                                                                         : JALLELIX.Common.JallelixConf.Configuration.StoreSymbolAlternative,
                                CUSTOMER_ID         = rd["IdKontrahenta"].ToString() == string.Empty ? "1" : rd["IdKontrahenta"].ToString(),
                                PAYER_ID            = rd["IdPlatnika"].ToString() == string.Empty ? "1" : rd["IdPlatnika"].ToString(),
                                CUSTOMER_NAME_1     = rd["NazwaPelna"].ToString() == string.Empty ? rd["NazwaSkrot"].ToString() : rd["NazwaPelna"].ToString(),
                                CUSTOMER_NAME_2     = rd["NazwaSkrot"].ToString() == string.Empty ? rd["NazwaPelna"].ToString() : rd["NazwaSkrot"].ToString(),
                                CUSTOMER_TYPE       = "",
                                COUNTRY_ID          = rd["IdKraj"].ToString() == string.Empty ? "PL" : rd["IdKraj"].ToString(),
                                CITY                = rd["Miejscowosc"].ToString() == string.Empty ? "BRAK" : rd["Miejscowosc"].ToString(),
                                POSTAL_CODE         = rd["KodPocztowy"].ToString() == string.Empty ? "00000" : rd["KodPocztowy"].ToString(),
                                STREET              = rd["UlicaLokal"].ToString() == string.Empty ? "BRAK" : rd["UlicaLokal"].ToString(),
                                APT_NUMBER          = "",
                                TIN                 = rd["NIP"].ToString().Replace("-", "") == string.Empty ? "0000000000" : rd["NIP"].ToString().Replace("-", ""),
                                ACTIVITY            = int.Parse(rd["Zablokowany"].ToString()) == 0 ? 1 : 0,
                                LATITUDE            = 0,
                                LONGITUDE           = 0,
                                REGION_1            = rd["Wojewodztwo"].ToString(),
                                REGION_2            = "",
                                REGION_3            = "",
                                REGION_4            = ""
                            };
                            // A row whose IdKontrahenta was empty gets id "1" above and is then
                            // dropped here, as is any row named like the retail customer. This
                            // keeps the single retail record added after the loop as the only id
                            // "1" entry. Records that ListContainsChecker finds already in the
                            // list are skipped as duplicates.
                            if (!ListContainsChecker.Contains<CUS>(ref resultList, cus) && cus.CUSTOMER_ID != "1" && cus.CUSTOMER_NAME_1 != "Sprzedaż detaliczna") resultList.Add(cus);
                        }
                    }
                    // The retail customer is added even when the query returns no rows, so the
                    // stored list always has at least one record. Its fields equal the
                    // placeholders used for empty columns above.
                    CUS retailCUS = new CUS
                    {
                        BRANCH_ID           = (JALLELIX.Common.JallelixConf.Configuration.StoreSymbolAlternative == null || JALLELIX.Common.JallelixConf.Configuration.StoreSymbolAlternative == string.Empty) 
                                                                                                                         ? JALLELIX.Common.JallelixConf.Configuration.StoreSymbol 
                                                                                                                         : JALLELIX.Common.JallelixConf.Configuration.StoreSymbolAlternative,
                        CUSTOMER_ID         = "1",
                        PAYER_ID            = "1",
                        CUSTOMER_NAME_1     = "Sprzedaż detaliczna",
                        CUSTOMER_NAME_2     = "Sprzedaż detaliczna",
                        CUSTOMER_TYPE       = "",
                        COUNTRY_ID          = "PL",
                        CITY                = "BRAK",
                        POSTAL_CODE         = "00000",
                        STREET              = "BRAK",
                        APT_NUMBER          = "",
                        TIN                 = "0000000000",
                        ACTIVITY            = 1,
                        LATITUDE            = 0,
                        LONGITUDE           = 0,
                        REGION_1            = "",
                        REGION_2            = "",
                        REGION_3            = "",
                        REGION_4            = ""
                    };
                    resultList.Add(retailCUS);
                    rd.Close();
                    JALLELIX.Common.Helpers.JallelixLogger.Trace("CUS - rows number: " + resultList.Count.ToString());
                    // If "CUS" is already in the dictionary, the existing list stays and the one
                    // built here is dropped.
                    if (!exportedData.ContainsKey("CUS")) exportedData.Add("CUS", resultList);
                }
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
    }
}
