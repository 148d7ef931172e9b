/*
 * Builds the RPK section from the SQL text that SqlQueryGenerator returns for "RPK". Each row
 * becomes its own RPK object with one header and exactly one item, so the document count, the item
 * count and the list length all end equal. Headers take IdAsk, DateFrom and DateTo from
 * _exportSettings. Items take the store, document type, date, customer, currency, quantities and
 * net value from the row. Running totals are logged at Info level after the reader closes, and the
 * list goes under "RPK" only if that key is absent.
 */
using System.Collections.Generic;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_6_0.FileStruct;
using System.Data.SqlClient;
using JALLELIX.Common.Helpers;
using System;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class MapperRPK : IFieldMapper
    {
        /// <summary>
        /// It is passed to the query generator and read for every header, so ExportSettings has to
        /// be set before MapJallelixFields runs.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Maps JALLELIX Format 6.0 fields for RPK - OPTIMISED
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Summary counters: both counts rise once per row, while the decimals accumulate item
            // quantity and net value.
            int ilDokRPK = 0;
            int ilPozRPK = 0;
            decimal ilSztRPK = 0;
            decimal wartPozRPK = 0;

            List<object> resultList = new List<object>();
            string strQuery = new SqlQueryGenerator(_exportSettings, "RPK").Generate();
            using (SqlConnection conn = new SqlConnection(JALLELIX.Common.JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand mqMasterQuery = new SqlCommand(strQuery, conn);
                mqMasterQuery.CommandTimeout = JALLELIX.Common.JallelixConf.Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader rd = mqMasterQuery.ExecuteReader();
                JALLELIX.Common.Helpers.JallelixLogger.Trace("RPK - has rows: " + rd.HasRows.ToString());

                // This first instance is replaced on the first row read, so with no rows the
                // result list stays empty.
                RPK rpk = new RPK();
                while (rd.Read())
                {
                    rpk = new RPK
                    {
                        Header = new RPK_NAG(),
                        Items = new List<RPK_POZ>()
                    };
                    // Every header carries the id of the inquiry being answered.
                    rpk.Header.ID_ASK = _exportSettings.IdAsk;
                    rpk.Header.DATA_OD = _exportSettings.DateFrom;
                    rpk.Header.DATA_DO = _exportSettings.DateTo;
                    resultList.Add(rpk);

                    RPK_POZ rpk_poz = new RPK_POZ(); // ustalanie pol dodatkowych: Instantce z klasy = klasa nazwa(zmiena jedynie dla odroznienia od smk)

                    // With AllStoreExport each item keeps the store symbol returned by the query;
                    // otherwise every item gets the configured StoreSymbol.
                    if (JALLELIX.Common.JallelixConf.Configuration.AllStoreExport)
                    {
                        rpk_poz.ID_MAG = rd["SymbolMagazynu"].ToString();
                    }
                    else
                    {
                        rpk_poz.ID_MAG = JALLELIX.Common.JallelixConf.Configuration.StoreSymbol; // po za zmienna                                
                    }

                    // Every item gets the same fixed category id.
                    rpk_poz.ID_KAT_ASO = "TOTAL_PIWO";                         // stala wartosc wpisana 
                                                                               // klient - faktura grupy Calvilio, grupa Calvilio - faktura handlowa
                    switch (rd["SygnaturaDokumentu"].ToString())
                    {
                        // Signatures map to types FV to FK, FVk to KFA, PR to PA, PRk to KPA, and
                        // any other signature falls back to FK. All branches set date and customer
                        // the same way, so only ID_TYP differs. An empty DataWystawienia makes
                        // Convert.ToDateTime throw.
                        case "FV":
                            rpk_poz.ID_TYP = "FK";
                            rpk_poz.DATA_DOK = Convert.ToDateTime(rd["DataWystawienia"].ToString());
                            rpk_poz.ID_KLT = rd["IdKontrahenta"].ToString();
                            break;                                          //grupaJALLELIX klient-faktura grupy Calvilio
                        case "FVk":
                            rpk_poz.ID_TYP = "KFA";
                            rpk_poz.DATA_DOK = Convert.ToDateTime(rd["DataWystawienia"].ToString());
                            rpk_poz.ID_KLT = rd["IdKontrahenta"].ToString();
                            break;                                         //grupaJALLELIX klient- korekta do faktury gr Calvilio
                        case "PR":
                            rpk_poz.ID_TYP = "PA";
                            rpk_poz.DATA_DOK = Convert.ToDateTime(rd["DataWystawienia"].ToString());
                            rpk_poz.ID_KLT = rd["IdKontrahenta"].ToString();
                            break;                                          //grupaJALLELIX grupaCalvilio-gr.Calvilio
                        case "PRk":
                            rpk_poz.ID_TYP = "KPA";
                            rpk_poz.DATA_DOK = Convert.ToDateTime(rd["DataWystawienia"].ToString());
                            rpk_poz.ID_KLT = rd["IdKontrahenta"].ToString();
                            break;                                         //grupaJALLELIX gr.Calvilio- korekta
                        default:
                            rpk_poz.ID_TYP = "FK";
                            rpk_poz.DATA_DOK = Convert.ToDateTime(rd["DataWystawienia"].ToString());
                            rpk_poz.ID_KLT = rd["IdKontrahenta"].ToString();
                            break;                                          //grupaJALLELIX klient-faktura grupy Calvilio
                    }
                    // A fixed value written on every item.
                    rpk_poz.ZRODLO_CEL = "GrupaCalvilio";                    // wartosc pozadana i zgodna z DTD
                    // An empty currency column is exported as PLN.
                    rpk_poz.ID_WALUTA = rd["Waluta"].ToString() == string.Empty ? "PLN" : rd["Waluta"].ToString();

                    // The numeric columns are turned into text and parsed back with the current
                    // culture; an empty or null column makes Decimal.Parse throw and aborts the
                    // mapping.
                    rpk_poz.ILOSC = Decimal.Parse(rd["Ilosc"].ToString());

                    rpk_poz.ILOSC_KAT = Decimal.Parse(rd["IloscKat"].ToString());
                    rpk_poz.WART_NETTO = Decimal.Parse(rd["WartoscNettoPozycji"].ToString());
                    ilDokRPK = ilDokRPK + 1;
                    ilPozRPK = ilPozRPK + 1;
                    // Example: rows with quantities 3 and 5 and net values 10.00 and 20.00 end
                    // with 2 documents, 2 items, 8 pieces and 30.00.
                    ilSztRPK = ilSztRPK + rpk_poz.ILOSC;
                    wartPozRPK = wartPozRPK + rpk_poz.WART_NETTO;
                    rpk.Items.Add(rpk_poz); // wysyła nowa pozycje do .Items
                }
                rd.Close();
                string RPKSammary = string.Format("Suma RPK: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-wart.poz.", ilDokRPK, ilPozRPK, ilSztRPK, wartPozRPK);
                JALLELIX.Common.Helpers.JallelixLogger.Info(RPKSammary);

                JALLELIX.Common.Helpers.JallelixLogger.Trace("RPK - rows number: " + resultList.Count.ToString());
                // An existing RPK entry is left as it is and this list is discarded.
                if (!exportedData.ContainsKey("RPK")) exportedData.Add("RPK", resultList);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
    }
}
