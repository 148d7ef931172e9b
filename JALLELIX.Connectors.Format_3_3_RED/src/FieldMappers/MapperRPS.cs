/*
 * Reads sales document rows (invoices, receipts and their corrections) with the "RPS" query built
 * from the export settings. It groups them into RPS documents, each with a header, an item list
 * and a sum record. Rows of one document must arrive one after another, because a new document
 * starts whenever the document id differs from the previous row's. Item prices are then rewritten
 * by the configured price range, with a second setting for manufacturers on the exception list.
 * ExportSettings has to be set before MapJallelixFields, which passes it to the query generator
 * and copies its date range into every sum record.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;
using System.Linq;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    public class MapperRPS : IFieldMapper
    {
        #region IFieldMapper Members
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Turns the configured product field name into a column expression over the query's table
        /// aliases; for example, "Nazwa kategorii" gives ka.Nazwa and "Pole3" gives a.pole3. The
        /// match is exact and case-sensitive, and any other value, including one already written as
        /// a column, is returned unchanged.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                string ident = JallelixConf.Configuration.ProductFieldIdent;
                switch (ident)
                {
                    case "Nazwa":
                        return "a.Nazwa";
                    case "Nazwa kategorii":
                        return "ka.Nazwa";
                    case "Kategoria wielopoziomowa":
                        return "katree.Nazwa";
                    case "Wyroznik":
                        return "a.wyroznik";
                    case "Producent":
                        return "a.producent";
                    case "Pole1":
                        return "a.pole1";
                    case "Pole2":
                        return "a.pole2";
                    case "Pole3":
                        return "a.pole3";
                    case "Pole4":
                        return "a.pole4";
                    case "Pole5":
                        return "a.pole5";
                    case "Pole6":
                        return "a.pole6";
                    case "Pole7":
                        return "a.pole7";
                    case "Pole8":
                        return "a.pole8";
                    case "Pole9":
                        return "a.pole9";
                    case "Pole10":
                        return "a.pole10";
                    default:
                        return ident;
                }
            }
        }

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Counters for the closing log line: licznik_dh counts documents, licznik_poz counts
            // item rows and licznik_akt sums quantities net of corrected quantities.
            int licznik_dh = 0;
            int licznik_poz = 0;
            // licznik_kat is never incremented here, so the logged catalogue-quantity total is
            // always 0.
            decimal licznik_akt = 0;
            decimal licznik_kat = 0;
            List<object> rpsList = new List<object>();
            string query = new SqlQueryGenerator(_exportSettings, "RPS").Generate();
            using (SqlConnection connection = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(query, connection);
                cmd.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                connection.Open();
                var reader = cmd.ExecuteReader();
                JallelixLogger.Trace("RPS - has rows: " + reader.HasRows);
                // dokument_p holds the previous row's document id. Starting it empty makes the
                // first row with a non-empty id open a document, and rps always points at the
                // document that receives items.
                string dokument="";
                string dokument_p="";
                FileStruct.RPS rps= new FileStruct.RPS();
                while (reader.Read())
                {
                    dokument = reader["IdDokumentuHandlowego"].ToString();
                    // Grouping relies on row order: if one document's rows are split by another
                    // document's rows, the second run of rows opens a separate RPS with the same
                    // number.
                    if (dokument != dokument_p)
                    {
                        rps = new FileStruct.RPS();
                        rps.Header = new FileStruct.RPS_NAG();
                        rps.Items = new List<FileStruct.RPS_POZ>();
                        rps.Sum = new FileStruct.RPS_SUM();
                        // Maps the document signature to the export type. FV gives FK, and FVk
                        // gives KFZ for a collective-invoice correction and KFA otherwise. PR
                        // gives PA and PRk gives KPA, both with client id 1 instead of the row's
                        // contractor. Any other signature is treated like FV.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":
                                rps.Header.ID_TYP = "FK";
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rps.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;
                            case "FVk":
                                if (reader["KorektaFakturaZbiorcza"].ToString() == "1") {
                                    rps.Header.ID_TYP = "KFZ";
                                    rps.Header.NR_DOK_KR = "";
                                    // 1900-01-01 marks a header with no reference date; the block
                                    // below is skipped for collective corrections, so these values
                                    // stay.
                                    rps.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");
                                } else
                                {
                                    rps.Header.ID_TYP = "KFA";
                                }
                                rps.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;
                            case "PR":
                                rps.Header.ID_TYP = "PA";
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rps.Header.ID_KLT = "1";
                                break;
                            case "PRk":
                                rps.Header.ID_TYP = "KPA";
                                rps.Header.ID_KLT = "1";
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;
                            default:
                                rps.Header.ID_TYP = "FK";
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rps.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;
                        }
                        rps.Header.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());
                        rps.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        rps.Header.ID_WALUTA = reader["Waluta"].ToString();
                        rps.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                        // Sets the corrected-document reference for all but collective
                        // corrections. When the original and corrected ids are equal, NR_DOK_KR is
                        // the original number only if DokumentKorekty is 1, else empty; when they
                        // differ, it is the original number in any case. DATA_DOK_KR depends only
                        // on DokumentKorekty: the original issue date when it is 1, else
                        // 1900-01-01. For example, equal ids with DokumentKorekty 0 give an empty
                        // number and 1900-01-01.
                        if (reader["KorektaFakturaZbiorcza"].ToString() != "1")
                        {
                            if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                            {
                                if (reader["DokumentKorekty"].ToString() == "1")
                                {
                                    rps.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                                }
                                else
                                {
                                    rps.Header.NR_DOK_KR = "";
                                }
                            }
                            else
                            {
                                rps.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            }
                            if (reader["DokumentKorekty"].ToString() == "1")
                            {
                                rps.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                            }
                            else
                            {
                                rps.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");
                            }
                        } 
                        rps.Header.POLE_1 = reader["KodPracownika"].ToString();
                        rps.Header.POLE_3 = reader["UwagiDH"].ToString();
                        licznik_dh++;
                        // Every document gets the same range from the export settings, with the
                        // issue date named as the date the range applies to.
                        rps.Sum.DATA_OD = _exportSettings.DateFrom;
                        rps.Sum.DATA_DO = _exportSettings.DateTo;
                        rps.Sum.RODZ_DATA = "DATA_WYST";
                        // The document is listed as soon as it is created. Items from this and
                        // later rows are appended to its Items list through rps, so they show up
                        // in the listed document without adding it again.
                        rpsList.Add(rps);
                    }
                    dokument_p = dokument;
                    // Marks a correction item; the value must parse as an integer, and only 1
                    // counts as a correction.
                    int czy_korekta_poz = int.Parse(reader["CzyPozycjaKorekty"].ToString());
                    FileStruct.RPS_POZ item = new FileStruct.RPS_POZ();
                     
                    // For correction items this is replaced below by the original position id, so
                    // a correction points at the line it changes.
                    item.NR_POZ = int.Parse(reader["IdPozycji"].ToString());
                    item.ID_ASO = reader["IdArtykulu"].ToString();
                    item.ID_JED = reader["IdJednostki"].ToString();
                    item.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    
                    item.ID_PROD = reader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : reader["Producent"].ToString();
                    item.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    item.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());
                    item.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    item.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                    item.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                    string dok_pozycji = reader["SygnaturaDokumentu"].ToString();
                    // The BYLO (before correction) values are read only for correction items on
                    // FVk or PRk documents. Other items keep the values RPS_POZ starts with, and
                    // those values still enter the quantity total below.
                    if (czy_korekta_poz == 1)
                    {
                        if (dok_pozycji == "FVk" || dok_pozycji == "PRk")
                        {
                            item.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString());
                            item.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                            item.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                            item.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                        }
                    }
                    // Items of a collective correction carry the number of the invoice they
                    // correct.
                    if (reader["KorektaFakturaZbiorcza"].ToString() == "1")
                    {
                        item.NR_DOK_KLT = reader["NumerDokumentuKorygowanegoFakturyZbiorczej"].ToString();
                    }
                    
                    
                    bool isException = false;
                    // Manufacturers on the exception list use PriceRange2 instead of PriceRange.
                    // ID_PROD is compared in the form of the list: upper case, spaces removed.
                    foreach (var prod in SprWyjatkuProducentow())
                    {
                        // ID_PROD already holds the default manufacturer when Producent was empty,
                        // so that default can be on the list. For example, a list of "ab c, D" and
                        // an ID_PROD of "Ab C" both become ABC and match.
                        if (prod == item.ID_PROD.ToUpper().Replace(" ", ""))
                        {
                            isException = true;
                        }

                    }
                    if (!isException)
                    {

                        // Rewrites prices by the configured mode. "Ceny zakupu" zeroes the sale
                        // prices, values and VAT and keeps the purchase price. "Ceny zakupu w
                        // cenie sprzedaży" puts the purchase price in place of the net price and
                        // takes the value as quantity times purchase price (3 × 12.50 = 37.50),
                        // with VAT 0. "Bez cen" zeroes every price. For correction items the
                        // before-correction value and VAT are zeroed too, while ILOSC_BYLO stays.
                        // Any other mode leaves the prices as read.
                        string price_range = JallelixConf.Configuration.PriceRange.ToString();
                        switch (price_range)
                        {
                            case "Ceny zakupu":
                                item.CENA_NETTO = 0;
                                item.WART_NETTO = 0;
                                item.WARTOSC_VAT = 0;
                                item.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.CENA_NETTO_B = 0;
                                if (czy_korekta_poz == 1)
                                {
                                    item.WART_NETTO_BYLO = 0;
                                    item.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                item.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.WARTOSC_VAT = 0;
                                item.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.CENA_NETTO_B = 0;
                                if (czy_korekta_poz == 1)
                                {
                                    item.WART_NETTO_BYLO = 0;
                                    item.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Bez cen":
                                item.CENA_NETTO = 0;
                                item.WART_NETTO = 0;
                                item.WARTOSC_VAT = 0;
                                item.CENA_ZAKUPU = 0;
                                item.CENA_NETTO_B = 0;
                                if (czy_korekta_poz == 1)
                                {
                                    item.WART_NETTO_BYLO = 0;
                                    item.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }


                    }
                    else
                    {
                        // The same three modes as above, taken from PriceRange2 for manufacturers
                        // on the exception list, so the two groups can be exported under different
                        // price rules.
                        string price_range = JallelixConf.Configuration.PriceRange2.ToString();
                        switch (price_range)
                        {
                            case "Ceny zakupu":
                                item.CENA_NETTO = 0;
                                item.WART_NETTO = 0;
                                item.WARTOSC_VAT = 0;
                                item.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.CENA_NETTO_B = 0;
                                if (czy_korekta_poz == 1)
                                {
                                    item.WART_NETTO_BYLO = 0;
                                    item.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                item.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.WARTOSC_VAT = 0;
                                item.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                item.CENA_NETTO_B = 0;
                                if (czy_korekta_poz == 1)
                                {
                                    item.WART_NETTO_BYLO = 0;
                                    item.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Bez cen":
                                item.CENA_NETTO = 0;
                                item.WART_NETTO = 0;
                                item.WARTOSC_VAT = 0;
                                item.CENA_ZAKUPU = 0;
                                item.CENA_NETTO_B = 0;
                                if (czy_korekta_poz == 1)
                                {
                                    item.WART_NETTO_BYLO = 0;
                                    item.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }

                    }

                    // Promotion date and promotion name of the item, copied as text.
                    item.POLE_1 = reader["DataPromocji"].ToString();
                    item.POLE_2 = reader["NazwaPromocji"].ToString();
                    licznik_poz++;
                    // Adds the change in quantity. A sale of 5 adds 5, and a correction item with
                    // ILOSC 3 and ILOSC_BYLO 5 adds -2.
                    licznik_akt = licznik_akt + item.ILOSC - item.ILOSC_BYLO;
                    rps.Items.Add(item); //item zejdzie z pętli, ale zostanie rps razem z pozycją!
                }
                reader.Close();


                JallelixLogger.Info($"Suma RPS: {licznik_dh}-il.dok., {licznik_poz}-il.poz., {licznik_akt}-il.szt., {licznik_kat}-il.szt.kat.,");

                JallelixLogger.Trace("RPS - rows number: " + rpsList.Count);

                // An existing "RPS" entry is kept, and this run's list is dropped.
                if (!exportedData.ContainsKey("RPS"))
                {
                    exportedData.Add("RPS", rpsList);
                }

            }
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Reads PLATNIK_VAT for a contractor. A non-numeric id returns 0 without a query, and the
        /// parsed id is written into the SQL as a number. Any exception from the query or the parse
        /// also gives 0.
        /// </summary>
        private decimal PlatnikVat(string ids)
        {
            long idKontrahenta;
            if (!long.TryParse(ids, out idKontrahenta))
            {
                return 0;
            }
            string sql = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);
            decimal result = 0;
            try
            {
                result = decimal.Parse(SqlHelper.Instance.GetScalar(sql).ToString());
            }
            catch (Exception)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// określony producent ID_Producent
        /// </summary>
        public string[] SprWyjatkuProducentow()
        {
            // Normalizes the configured comma-separated list the same way ID_PROD is compared:
            // upper case, spaces removed, empty entries dropped. For example, "ab c, ,D" becomes
            // ABC,,D and splits into ABC and D. It runs once per item row and reads the
            // configuration each time.
            string listaWyjatkuProd = JallelixConf.Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            string[] separator = { "," };
            return listaWyjatkuProd.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        }
        #endregion

    }
}
