/*
 * Runs a sales query that SqlQueryGenerator builds for "RPK" from the export settings. Each result
 * row becomes its own RPK document, with a header taken from the settings and exactly one position
 * item. A switch maps the document signature to a type code and decides whether the client comes
 * from the row or is the retail client "1". Running totals of documents, items, quantity and net
 * value are logged. The documents are stored under the "RPK" key of the shared export dictionary.
 */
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
    public class MapperRPK : IFieldMapper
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
            // countHeader and countItems are both incremented once per row, so they always end up
            // equal.
            int countHeader = 0;
            int countItems = 0;
            decimal countQty = 0.00M;
            decimal countVal = 0.00M;

            List<object> dataRPK = new List<object>();

            // ExportSettings must be assigned before this call. When rows exist, reading IdAsk
            // from a null settings object throws NullReferenceException.
            SqlQueryGenerator sqlGenerator = new SqlQueryGenerator(this._exportSettings, "RPK");

            string sql = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand dbCommand = new SqlCommand(sql, conn);
                dbCommand.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader reader = dbCommand.ExecuteReader();

                JallelixLogger.Trace("RPK - has rows: " + reader.HasRows);


                // This initial object is replaced on every row, so it is never added to the list.
                RPK newRPK = new RPK();

                while (reader.Read())
                {

                    // Each row gets a separate RPK with identical header values, so the number of
                    // documents equals the number of rows.
                    newRPK = new RPK();
                    newRPK.Header = new RPK_NAG();
                    newRPK.Items = new List<RPK_POZ>();
                       
                    //Uzupelnianie naglowka
                    newRPK.Header.ID_ASK = this._exportSettings.IdAsk;
                    newRPK.Header.DATA_OD = this._exportSettings.DateFrom;
                    newRPK.Header.DATA_DO = this._exportSettings.DateTo;
                        

                    dataRPK.Add(newRPK);
                        

                    RPK_POZ newRPK_POZ = new RPK_POZ();
                        
                    //Uzupelnianie pozycji
                    newRPK_POZ.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
                    newRPK_POZ.ID_KAT_ASO = "TOTAL_PIWO";

                    // The match is case-sensitive. FV maps to FK, FVk to KFZ or KFA, PR to PA and
                    // PRk to KPA; any other signature, including "fv", falls to the default FK
                    // branch.
                    switch (reader["SygnaturaDokumentu"].ToString())
                    {
                        case "FV": // FVS typu Faktura detaliczna
                        {
                            newRPK_POZ.ID_TYP = "FK";
                            // Convert.ToDateTime parses the text using the current culture, and it
                            // throws FormatException on an empty value.
                            newRPK_POZ.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            newRPK_POZ.ID_KLT = reader["IdKontrahenta"].ToString();
                        }break;
                        case "FVk": //Korekty do faktur (WARTOSCI UJEMNE)
                        {
                            string _isKorData = string.Empty;

                            _isKorData = reader["KorektaFakturaZbiorcza"].ToString();

                            // Only the exact text "1" selects KFZ. Any other value, including an
                            // empty one from a NULL, gives KFA.
                            if (_isKorData == "1")
                            {
                                newRPK_POZ.ID_TYP = "KFZ"; //Korekta do faktury zbiorczej

                            }
                            else
                            {
                                newRPK_POZ.ID_TYP = "KFA";
                            }

                            newRPK_POZ.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            newRPK_POZ.ID_KLT = reader["IdKontrahenta"].ToString();

                        }break;
                        case "PR": //Paragon
                        {
                            newRPK_POZ.ID_TYP = "PA"; //Paragon
                            newRPK_POZ.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            // Receipts point to client "1", the same id as the fixed retail record
                            // that the client mapper always appends.
                            newRPK_POZ.ID_KLT = "1"; //Sprzedaz detaliczna

                        }break;
                        case "PRk":
                        {
                            newRPK_POZ.ID_TYP = "KPA"; //Korekta do paragonu 
                            newRPK_POZ.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            newRPK_POZ.ID_KLT = "1"; //Sprzedaz detaliczna

                        }break; //Korekty do paragonow (WARTOSCI UJEMNE)
                        default:
                        {
                            newRPK_POZ.ID_TYP = "FK"; //Faktura koncowa; detal
                            newRPK_POZ.DATA_DOK = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                            newRPK_POZ.ID_KLT = reader["IdKontrahenta"].ToString();

                        }break;
                    }

                    newRPK_POZ.ZRODLO_CEL = "GrupaCalvilio";
                    // An empty currency defaults to "PLN".
                    newRPK_POZ.ID_WALUTA = reader["Waluta"].ToString() == "" ? "PLN" : reader["Waluta"].ToString();
                    // These decimal.Parse calls throw FormatException on an empty or non-numeric
                    // value, and a single such row aborts the RPK export.
                    newRPK_POZ.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    newRPK_POZ.ILOSC_KAT = decimal.Parse(reader["IloscKat"].ToString());
                    newRPK_POZ.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());

                    countHeader++;
                    countItems++;

                    countQty += newRPK_POZ.ILOSC;
                    countVal += newRPK_POZ.WART_NETTO;

                    newRPK.Items.Add(newRPK_POZ);
                }

                reader.Close();

                // Example: two rows with ILOSC 3 and -1 and WART_NETTO 10.50 and -3.50 log 2
                // documents, 2 items, quantity 2.00 and value 7.00. Values are formatted in the
                // current culture.
                string logInfo = string.Format("Suma RPK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.poz.",
                    countHeader, countItems, countQty, countVal);


                JallelixLogger.Info(logInfo);

                JallelixLogger.Trace("RPK - rows number: " + dataRPK.Count);

                // An existing "RPK" entry is kept unchanged, and this run's list is discarded.
                if (!exportedData.ContainsKey("RPK")) exportedData.Add("RPK", dataRPK);
            }

        }



    }
}
