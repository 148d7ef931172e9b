/*
 * Builds RPS report documents from two SQL result sets: trade documents (invoices, receipts and
 * their corrections) and warehouse documents. Both go into one buffer, _dataRPS. MapJallelixFields
 * clears the buffer, runs MapDokH and then MapDokM, and stores the buffer under "RPS". Each
 * mapping method reads flat rows that carry header and line columns together. It starts a new RPS
 * whenever the document id differs from the previous row's id, so all rows of one document must
 * arrive consecutively. MapDokH also rewrites line prices according to the configured price range,
 * and manufacturers on the exception list use the second range. Both methods log document, line
 * and quantity totals.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_MM.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_MM.FieldMappers
{
    /// <summary>
    /// Mapper danych RPS.
    /// </summary>
    public class MapperRPS : IFieldMapper
    {
        /// <summary>
        /// Bufor danych RPS.
        /// </summary>
        private List<object> _dataRPS = new List<object>();

        /// <summary>
        /// Konfiguracja eksportu.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Pole produktu w kontekście eksportu produktów konkurencji.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                switch (JallelixConf.Configuration.ProductFieldIdent)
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
                        return JallelixConf.Configuration.ProductFieldIdent;
                }
            }
        }

        /// <summary>
        /// Pole konkurencji.
        /// </summary>
        private string _competitionProductFieldIdent
        {
            get
            {
                // Forms a reader column name by prefixing "Artykul" to the configured competition
                // field. Indexing the reader with a name the query does not return throws.
                return "Artykul" + JallelixConf.Configuration.CompetitionProductsFieldIdent;
            }
        }

        /// <summary>
        /// Umożliwienie ustawienia konfiguracji eksportu
        /// </summary>
        public ExportSettingsType ExportSettings { set { this._exportSettings = value; } }

        /// <summary>
        /// Wykonanie mapowania danych
        /// </summary>
        /// <param name="exportedData">Dane wynikowe</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // The buffer is a field, so without Clear a second call would repeat earlier
            // documents. The dictionary receives this same list instance, so a later call also
            // empties a list stored by an earlier call.
            _dataRPS.Clear();
            // Trade documents are appended first, then warehouse documents, and both append to the
            // same buffer.
            MapDokH();
            MapDokM();
            // When "RPS" already exists, the existing entry is kept and this buffer is not added.
            if (!exportedData.ContainsKey("RPS"))
            {
                exportedData.Add("RPS", _dataRPS);
            }
        }

        /// <summary>
        /// Mapowanie struktury dokumentu handlowego (RPS)
        /// </summary>
        private void MapDokH()
        {
            int numberOfDocuments = 0;
            int numberOfRows = 0;
            // Net piece count for the log: each line adds ILOSC minus ILOSC_BYLO, so corrections
            // reduce it.
            decimal q_count = 0;

            // The generator receives the export settings, which must be set through ExportSettings
            // before mapping. They are also read for the summary date range below.
            string query = new SqlQueryGenerator(this._exportSettings, "RPS").Generate();

            using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                System.Data.SqlClient.SqlCommand cmdS = new System.Data.SqlClient.SqlCommand(query, con);
                cmdS.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                con.Open();
                System.Data.SqlClient.SqlDataReader dr = cmdS.ExecuteReader();
                string idDokumentu = string.Empty;
                string idDokumentuOld = string.Empty;
                // A placeholder only; the first row normally has an id different from the initial
                // empty string, so a real RPS replaces it at once.
                RPS rps = new RPS();
                while (dr.Read())
                {
                    //Obsługa nagłówka
                    idDokumentu = dr["IdDokumentuHandlowego"].ToString();
                    // A change of document id starts a new RPS. Rows of the same document that are
                    // not adjacent would be split into separate RPS entries.
                    if (idDokumentu != idDokumentuOld)
                    {
                        rps = new RPS();
                        rps.Header = new RPS_NAG();
                        rps.Items = new List<RPS_POZ>();
                        rps.Sum = new RPS_SUM();

                        // Signature mapping: FV to FK, FVk to KFZ (collective correction) or KFA,
                        // PR to PA, PRk to KPA, and anything else to FK. Receipts get the fixed
                        // client id "1" instead of the row's client.
                        switch (dr["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":
                                rps.Header.ID_TYP = "FK";
                                rps.Header.ID_KLT = dr["IdKontrahenta"].ToString();
                            break;
                            case "FVk":
                                // A collective correction gets an empty corrected-document number
                                // and the 1900-01-01 date. The block below skips such documents,
                                // so these values stay.
                                if (dr["KorektaFakturaZbiorcza"].ToString() == "1")
                                {
                                    rps.Header.ID_TYP = "KFZ";
                                    rps.Header.NR_DOK_KR = "";
                                    rps.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");
                                }
                                else
                                {
                                    rps.Header.ID_TYP = "KFA";
                                }
                                rps.Header.ID_KLT = dr["IdKontrahenta"].ToString();

                            break;
                            case "PR":
                                rps.Header.ID_TYP = "PA";
                                rps.Header.ID_KLT = "1";

                            break;
                            case "PRk":
                                rps.Header.ID_TYP = "KPA";
                                rps.Header.ID_KLT = "1";

                            break;
                            default:
                                rps.Header.ID_TYP = "FK";
                                rps.Header.ID_KLT = dr["IdKontrahenta"].ToString();
                                break;
                        }

                        rps.Header.ID_MAG = JALLELIX.Common.Helpers.StoreSymbolResolver.ResolveExportStoreSymbol(dr["SymbolMagazynu"].ToString());
                        rps.Header.NR_DOKUMENTU = dr["NumerDokumentu"].ToString();
                        rps.Header.ID_WALUTA = dr["Waluta"].ToString();
                        rps.Header.DATA_WYST = Convert.ToDateTime(dr["DataWystawienia"].ToString());
                        rps.Header.DATA_SPRZ = Convert.ToDateTime(dr["DataSprzedazy"].ToString());
                        // When the original and corrected ids match, the original number is filled
                        // only for correction documents, and left empty otherwise. When they
                        // differ, the original number is always filled. The correction date is the
                        // original issue date for corrections and 1900-01-01 otherwise.
                        if (dr["KorektaFakturaZbiorcza"].ToString() != "1")
                        {
                            if (dr["IdDokumentuOryginalnego"].ToString() == dr["IdDokumentuKorygowanego"].ToString())
                            {
                                if (dr["DokumentKorekty"].ToString() == "1")
                                {
                                    rps.Header.NR_DOK_KR = dr["NumerDokumentuOryginalnego"].ToString();
                                }
                                else
                                {
                                    rps.Header.NR_DOK_KR = "";
                                }
                            }
                            else
                            {
                                rps.Header.NR_DOK_KR = dr["NumerDokumentuOryginalnego"].ToString();
                            }
                            if (dr["DokumentKorekty"].ToString() == "1")
                            {
                                rps.Header.DATA_DOK_KR = Convert.ToDateTime(dr["DataWystawieniaDokumentuOryginalnego"].ToString());
                            }
                            else
                            {
                                rps.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");
                            }
                        }
                        rps.Header.POLE_1 = dr["KodPracownika"].ToString();

                        // Counted once per document, not per row.
                        numberOfDocuments++;


                        // The summary carries the export date range, with issue date as the date
                        // kind.
                        rps.Sum.DATA_OD = this._exportSettings.DateFrom;
                        rps.Sum.DATA_DO = this._exportSettings.DateTo;
                        rps.Sum.RODZ_DATA = "DATA_WYST";
                        // The RPS is added to the buffer as soon as its header is built. Lines
                        // from later rows reach it through the shared reference in rps.
                        this._dataRPS.Add(rps);
                    }
                    // Remembering the id makes the next row of the same document skip the header
                    // block.
                    idDokumentuOld = idDokumentu;

                    // int.Parse throws on an empty or non-numeric flag, aborting the mapping.
                    int czyPozycjaKorekty = int.Parse(dr["CzyPozycjaKorekty"].ToString());

                    if(JallelixConf.Configuration.CanExportCompetitionProducts)
                    {
                        bool competitionMappingOk = dr[_competitionProductFieldIdent].ToString() != string.Empty;
                    }
                    RPS_POZ rpsPoz = new RPS_POZ();

                    //Obsługa pozycji
                    rpsPoz.NR_POZ = int.Parse(dr["IdPozycji"].ToString());
					rpsPoz.ID_ASO = dr["IdArtykulu"].ToString();
                    rpsPoz.ID_JED = dr["IdJednostki"].ToString();
                    rpsPoz.ILOSC = decimal.Parse(dr["Ilosc"].ToString());
                    // The manufacturer falls back to the configured default. Its upper-cased,
                    // space-stripped form decides the exception check below.
                    rpsPoz.ID_PROD = dr["Producent"].ToString() == String.Empty ? JallelixConf.Configuration.DefaultManufacturer : dr["Producent"].ToString();
                    rpsPoz.CENA_NETTO = decimal.Parse(dr["CenaNettoPoRabacie"].ToString());
                    rpsPoz.CENA_NETTO_B = decimal.Parse(dr["CenaNettoBezRabatu"].ToString());
                    rpsPoz.WART_NETTO = decimal.Parse(dr["WartoscNettoPozycji"].ToString());
                    rpsPoz.WARTOSC_VAT = decimal.Parse(dr["WartoscVATPozycji"].ToString());
                    rpsPoz.CENA_ZAKUPU = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                    string SygnaturaDocType = dr["SygnaturaDokumentu"].ToString();

                    // Only correction lines on FVk or PRk documents take the original line number
                    // and the "before" quantity, net value and VAT. A correction flag on other
                    // signatures leaves those fields unset here.
                    if(czyPozycjaKorekty == 1)
                    {
                        if(SygnaturaDocType=="FVk" || SygnaturaDocType=="PRk"){
                        
                            rpsPoz.NR_POZ = int.Parse(dr["IdPozycjiOryginalnej"].ToString());
                            rpsPoz.ILOSC_BYLO = decimal.Parse(dr["IloscBylo"].ToString());
                            rpsPoz.WART_NETTO_BYLO = decimal.Parse(dr["WartoscNettoPozycjiBylo"].ToString());
                            rpsPoz.WARTOSC_VAT_BYLO = decimal.Parse(dr["WartoscVATPozycjiBylo"].ToString());
                        }
                    }
                    // Lines of a collective correction carry the number of the invoice each line
                    // corrects.
                    if (dr["KorektaFakturaZbiorcza"].ToString() == "1")
                    {
                        rpsPoz.NR_DOK_KLT = dr["NumerDokumentuKorygowanegoFakturyZbiorczej"].ToString();
                    }

                    bool isException = false;
                    // The exemption list is parsed again for every row. ID_PROD is compared in the
                    // form of its upper-cased, space-stripped entries.
                    String[] wyjatkowiProducenci = SprWyjatkuProducentow();
                    foreach (String producent in wyjatkowiProducenci)
                    {
                        // Matching ignores case and spaces. For example, with the list "Ab Cd,
                        // Ef", the manufacturer "ab cd" becomes "ABCD" and matches.
                        if (producent == rpsPoz.ID_PROD.ToUpper().Replace(" ", ""))
                        {
                            isException = true;
                        }
                    }

                    // Regular manufacturers follow PriceRange and exception manufacturers follow
                    // PriceRange2. A range value other than the three listed cases leaves all
                    // prices as read.
                    if (!isException)
                    {
                        switch (JallelixConf.Configuration.PriceRange.ToString())
                        {
                            // Purchase prices only: sale price, value, VAT and list price are
                            // zeroed, and the purchase price is kept. For correction lines the
                            // "before" value and VAT are zeroed, but ILOSC_BYLO is kept.
                            case "Ceny zakupu":
                                rpsPoz.CENA_NETTO = 0;
                                rpsPoz.WART_NETTO = 0;
                                rpsPoz.WARTOSC_VAT = 0;
                                rpsPoz.CENA_ZAKUPU = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.CENA_NETTO_B = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    rpsPoz.WART_NETTO_BYLO = 0;
                                    rpsPoz.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            // The purchase price replaces the sale price, and the value is
                            // quantity times purchase price. For example, 3 × 2.50 gives
                            // WART_NETTO 7.50, with VAT 0.
                            case "Ceny zakupu w cenie sprzedaży":
                                rpsPoz.CENA_NETTO = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.WART_NETTO = decimal.Parse(dr["Ilosc"].ToString()) * decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.WARTOSC_VAT = 0;
                                rpsPoz.CENA_ZAKUPU = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.CENA_NETTO_B = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    rpsPoz.WART_NETTO_BYLO = 0;
                                    rpsPoz.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            // No prices: every price and value, including the purchase price,
                            // becomes 0. Quantities are untouched.
                            case "Bez cen":
                                rpsPoz.CENA_NETTO = 0;
                                rpsPoz.WART_NETTO = 0;
                                rpsPoz.WARTOSC_VAT = 0;
                                rpsPoz.CENA_ZAKUPU = 0;
                                rpsPoz.CENA_NETTO_B = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    rpsPoz.WART_NETTO_BYLO = 0;
                                    rpsPoz.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // The same three cases as above, applied to manufacturers on the exception
                        // list.
                        switch (JallelixConf.Configuration.PriceRange2.ToString())
                        {
                            case "Ceny zakupu":
                                rpsPoz.CENA_NETTO = 0;
                                rpsPoz.WART_NETTO = 0;
                                rpsPoz.WARTOSC_VAT = 0;
                                rpsPoz.CENA_ZAKUPU = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.CENA_NETTO_B = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    rpsPoz.WART_NETTO_BYLO = 0;
                                    rpsPoz.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                rpsPoz.CENA_NETTO = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.WART_NETTO = decimal.Parse(dr["Ilosc"].ToString()) * decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.WARTOSC_VAT = 0;
                                rpsPoz.CENA_ZAKUPU = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                                rpsPoz.CENA_NETTO_B = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    rpsPoz.WART_NETTO_BYLO = 0;
                                    rpsPoz.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Bez cen":
                                rpsPoz.CENA_NETTO = 0;
                                rpsPoz.WART_NETTO = 0;
                                rpsPoz.WARTOSC_VAT = 0;
                                rpsPoz.CENA_ZAKUPU = 0;
                                rpsPoz.CENA_NETTO_B = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    rpsPoz.WART_NETTO_BYLO = 0;
                                    rpsPoz.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }
                    }


                    //pozycje promocje
                    rpsPoz.POLE_1 = dr["DataPromocji"].ToString();
                    rpsPoz.POLE_2 = dr["NazwaPromocji"].ToString();

                    numberOfRows++;
                    // For example, a correction line with ILOSC 2 and ILOSC_BYLO 5 subtracts 3
                    // from the total.
                    q_count += rpsPoz.ILOSC - rpsPoz.ILOSC_BYLO;

                    // Appended to the document whose header was built most recently, which relies
                    // on consecutive row order.
                    rps.Items.Add(rpsPoz);
                }
                dr.Close();
                JallelixLogger.Info(string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.szt.,", numberOfDocuments, numberOfRows, q_count));
                // Counts documents in the buffer. At this point that is only the trade documents,
                // because MapDokM runs afterwards.
                JallelixLogger.Trace("RPS - rows number: "+ _dataRPS.Count.ToString());
            }
        }

        /// <summary>
        /// Mapowanie struktury dokumentu magazynowego (RPS2)
        /// </summary>
        private void MapDokM()
        {
            // Warehouse documents follow the same grouping-by-id scheme as MapDokH, using the RPS2
            // query. Prices are taken as read, with no price-range or exception handling.
            int numberOfDocuments = 0;
            int numberOfRows = 0;
            decimal q_count = 0;
            string query = new SqlQueryGenerator(this._exportSettings, "RPS2").Generate();

            using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                System.Data.SqlClient.SqlCommand cmdS = new System.Data.SqlClient.SqlCommand(query, con);
                cmdS.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                con.Open();
                System.Data.SqlClient.SqlDataReader dr = cmdS.ExecuteReader();
                string idDokumentu = string.Empty;
                string idDokumentuOld = string.Empty;
                RPS rps = new RPS();
                while (dr.Read())
                {
                    //Obsługa nagłówka
                    idDokumentu = dr["IdDokumentuMagazynowego"].ToString();
                    if (idDokumentu != idDokumentuOld)
                    {
                        rps = new RPS();
                        rps.Header = new RPS_NAG();
                        rps.Items = new List<RPS_POZ>();
                        // A NULL signature becomes empty and maps to MM. The database stores
                        // symbols both with and without a trailing space, so both forms are
                        // listed. MW maps to MS, MP maps to KMS, and anything else maps to MM.
                        switch (dr["SygnaturaDokumentu"] != DBNull.Value ? dr["SygnaturaDokumentu"].ToString() : string.Empty)
                        {   // Oba formaty w bazie
                            case "MW":
                                rps.Header.ID_TYP = "MS";
                                break;
                            case "MP":
                                rps.Header.ID_TYP = "KMS";
                                break;
                            case "MW ":
                                rps.Header.ID_TYP = "MS";
                                break;
                            case "MP ":
                                rps.Header.ID_TYP = "KMS";
                                break;
                            default:
                                rps.Header.ID_TYP = "MM";
                                break;
                        }
                        rps.Header.ID_MAG = JALLELIX.Common.Helpers.StoreSymbolResolver.ResolveExportStoreSymbol(dr["SymbolMagazynu"].ToString());
                        rps.Header.NR_DOKUMENTU = dr["NumerDokumentu"].ToString();
                        rps.Header.DATA_WYST = Convert.ToDateTime(dr["DataWystawienia"].ToString());
                        rps.Header.DATA_SPRZ = Convert.ToDateTime(dr["DataSprzedazy"].ToString());
                        // Warehouse documents are always reported in PLN.
                        rps.Header.ID_WALUTA = "PLN";
                        // The client id is the target store id plus 1000000; for example, target
                        // store 7 gives "1000007". int.Parse throws when the column is empty.
                        rps.Header.ID_KLT = (int.Parse(dr["IdMagazynuDocelowego"].ToString()) + 1000000).ToString();
                        // The corrected document number is copied directly, with no correction
                        // checks as in MapDokH.
                        rps.Header.NR_DOK_KR = dr["NumerDokumentuKorygowanego"].ToString();
                        numberOfDocuments++;

                        // Same export date range and date kind as in MapDokH.
                        rps.Sum.DATA_OD = this._exportSettings.DateFrom;
                        rps.Sum.DATA_DO = this._exportSettings.DateTo;
                        rps.Sum.RODZ_DATA = "DATA_WYST";
                        this._dataRPS.Add(rps);
                    }
                    idDokumentuOld = idDokumentu;


                    RPS_POZ rpsPoz = new RPS_POZ();

                    //Obsługa pozycji
                    rpsPoz.NR_POZ = int.Parse(dr["IdPozycji"].ToString());
					rpsPoz.ID_ASO = dr["IdArtykulu"].ToString();
                    rpsPoz.ID_JED = dr["IdJednostki"].ToString();
                    // For KMS documents, quantity, net value and VAT move into the "before"
                    // fields, and the current ones are set to 0. For example, Ilosc 4 then
                    // subtracts 4 from q_count.
                    if (rps.Header.ID_TYP == "KMS")
                    {
                        rpsPoz.ILOSC = 0;
                        rpsPoz.ILOSC_BYLO = decimal.Parse(dr["Ilosc"].ToString());
                        rpsPoz.WART_NETTO = 0;
                        rpsPoz.WART_NETTO_BYLO = decimal.Parse(dr["WartoscNettoPozycji"].ToString());
                        rpsPoz.WARTOSC_VAT = 0;
                        rpsPoz.WARTOSC_VAT_BYLO = decimal.Parse(dr["WartoscVATPozycji"].ToString());
                    }
                    else
                    {
                        rpsPoz.ILOSC = decimal.Parse(dr["Ilosc"].ToString());
                        rpsPoz.WART_NETTO = decimal.Parse(dr["WartoscNettoPozycji"].ToString());
                        rpsPoz.WARTOSC_VAT = decimal.Parse(dr["WartoscVATPozycji"].ToString());

                    }

                    // The manufacturer falls back to the configured default, as in MapDokH.
                    rpsPoz.ID_PROD = dr["Producent"].ToString() == String.Empty ? JallelixConf.Configuration.DefaultManufacturer : dr["Producent"].ToString();
                    rpsPoz.CENA_NETTO = decimal.Parse(dr["CenaNettoPoRabacie"].ToString());
                    rpsPoz.CENA_ZAKUPU = decimal.Parse(dr["CenaZakupuNetto"].ToString());
                    rpsPoz.CENA_NETTO_B = decimal.Parse(dr["CenaNettoBezRabatu"].ToString());


                    if(JallelixConf.Configuration.CanExportCompetitionProducts)
                    {
                        bool competitionMappingOk = dr[_competitionProductFieldIdent].ToString() != string.Empty;
                    }

                    numberOfRows++;
                    q_count += rpsPoz.ILOSC - rpsPoz.ILOSC_BYLO;
                    rps.Items.Add(rpsPoz);
                }
                dr.Close();
                JallelixLogger.Info(string.Format("Suma RPS2: {0}-il.dok., {1}-il.poz., {2}-il.szt.,",
                                                                    numberOfDocuments,
                                                                    numberOfRows,
                                                                    q_count));
                // By now the buffer holds both trade and warehouse documents, so this count is
                // cumulative.
                JallelixLogger.Trace("RPS2 - rows number: " + _dataRPS.Count.ToString());
            }
        }

        /// <summary>
        /// Znacznik PLATNIK_VAT kontrahenta
        /// </summary>
        /// <param name="ids">Wejściowy identyfikator</param>
        /// <returns>Znacznik PLATNIK_VAT kontrahenta</returns>
        private decimal PlatnikVat(string ids)
        {
            long idKontrahenta;
            if (!long.TryParse(ids, out idKontrahenta))
            {
                return 0;
            }
            string query = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);
            decimal id = 0;
            try
            {
                id = decimal.Parse(JALLELIX.Common.Helpers.SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception e)
            {
                id = 0;
            }
            return id;
        }

        /// <summary>
        /// Upper-cases the configured exception list, removes every space and splits it on commas,
        /// dropping empty entries. For example, "ab cd,,Ef" gives ABCD and EF. A null configuration
        /// value throws at ToUpper.
        /// </summary>
        public String[] SprWyjatkuProducentow()
        {
            String txt = JallelixConf.Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            String[] arr = txt.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            return arr;
        }
    }
}
