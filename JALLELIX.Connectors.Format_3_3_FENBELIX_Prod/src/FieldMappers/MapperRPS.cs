/*
 * Builds RPS sales documents, each with a header, lines and a summary, from one SQL result set in
 * which every row is a document line keyed by IdDokumentuHandlowego. MapJallelixFields clears the
 * shared _dataRPS list, and MapDokH fills it while streaming the rows; the list is then put under
 * the "RPS" key. ExportSettings must be set before mapping, because the query generator receives
 * it and each new document reads its date range. Every line's prices are rewritten according to
 * PriceRange, or PriceRange2 when its manufacturer is on the configured exception list.
 */
using JALLELIX.Common;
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
    public class MapperRPS : IFieldMapper
    {
        private ExportSettingsType _exportSettings;
        /// <summary>
        /// The same list instance is cleared on every call and handed to the dictionary, so a later
        /// call also empties the list an earlier dictionary still refers to.
        /// </summary>
        private List<object> _dataRPS = new List<object>();
        /// <summary>
        /// Translates the ProductFieldIdent setting into a column expression: each known label maps
        /// to a prefixed column, e.g. "Pole3" gives "a.pole3". Any other value is returned exactly
        /// as configured.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                switch (Configuration.ProductFieldIdent)
                {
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
                        return Configuration.ProductFieldIdent;
                }
            }
        }

        /// <summary>
        /// The documents are read and built even when "RPS" is already a key; in that case the
        /// existing entry is kept.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {

            _dataRPS.Clear();

            MapDokH();

            if (!exportedData.ContainsKey("RPS")) exportedData.Add("RPS", _dataRPS);
        }

        /// <summary>
        /// Prefixes the CompetitionProductsFieldIdent setting with "Artykul", so a value "Pole1"
        /// gives "ArtykulPole1".
        /// </summary>
        private string _competitionProductFieldIdent
        {
            get
            {
                return "Artykul" + Configuration.CompetitionProductsFieldIdent;
            }
        }

        /// <summary>
        /// A new document starts whenever the key differs from the previous row's key, so the rows
        /// of one document must be consecutive, or it is split into several RPS records. Each
        /// document is added to _dataRPS as soon as its header is built, and later rows append
        /// lines through the same reference.
        /// </summary>
        private void MapDokH()
        {
            // These totals only feed the closing log line. The two per-document counters restart
            // at each new document and number its product lines.
            int iloscFV = 0;
            int iloscPozycji = 0;
            decimal sztSuma = 0;
            decimal sztSumaKat = 0;
            int iloscPozycjiSumaProduktu = 0;
            int iloscPozycjiOpakowan = 0;

            string sql = new SqlQueryGenerator(_exportSettings, "RPS").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sql, connection);
                cmd.CommandTimeout = Configuration.ServerTimeout;
                connection.Open();
                SqlDataReader reader = cmd.ExecuteReader();

                JallelixLogger.Trace("RPS - has rows: " + reader.HasRows);

                string klucz = string.Empty;
                string kluczStary = string.Empty;

                // Initial value only; the first row with a new key replaces it with a document
                // whose header, item list and summary exist.
                FileStruct.RPS dokument = new RPS();

                while (reader.Read())
                {
                    klucz = reader["IdDokumentuHandlowego"].ToString();

                    if (klucz != kluczStary)
                    {
                        dokument = new RPS();
                        dokument.Header = new RPS_NAG();
                        dokument.Items = new List<RPS_POZ>();
                        dokument.Sum = new RPS_SUM();

                        // Maps the source signature to the output type: FV gives FK, FVk gives
                        // KFA, PR gives PA, PRk gives KPA, and any other signature is handled like
                        // FV. PR and PRk use customer "1" instead of the row's contractor.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":
                                {
                                    dokument.Header.ID_TYP = "FK";
                                    dokument.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                    break;
                                }
                            case "FVk":
                                {
                                    dokument.Header.ID_TYP = "KFA";
                                    dokument.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                    break;
                                }
                            case "PR":
                                {
                                    dokument.Header.ID_TYP = "PA";
                                    dokument.Header.ID_KLT = "1";
                                    break;
                                }
                            case "PRk":
                                {
                                    dokument.Header.ID_TYP = "KPA";
                                    dokument.Header.ID_KLT = "1";
                                    break;
                                }
                            default:
                                {
                                    dokument.Header.ID_TYP = "FK";
                                    dokument.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                    break;
                                }
                        }

                        // A contractor whose PLATNIK_VAT is 0, whose id is not a whole number, or
                        // whose lookup fails becomes customer "1". For PR and PRk the id is
                        // already "1", so it stays "1" whatever contractor 1's flag is.
                        string idKontrahenta = dokument.Header.ID_KLT;
                        if (PlatnikVat(idKontrahenta) == 0)
                            dokument.Header.ID_KLT = "1";

                        dokument.Header.ID_MAG = Configuration.StoreSymbol;

                        dokument.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        dokument.Header.ID_WALUTA = reader["Waluta"].ToString();
                        // Dates are converted from their string form under the current culture; a
                        // null column becomes an empty string and throws.
                        dokument.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                        dokument.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());



                        // When the original and corrected ids differ, NR_DOK_KR gets the original
                        // document's number. When they match, it is filled only for correction
                        // documents (DokumentKorekty "1") and left empty otherwise.
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                dokument.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            else
                                dokument.Header.NR_DOK_KR = "";
                        }
                        else
                        {
                            dokument.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                        }

                        // Non-correction documents get 1900-01-01, so DATA_DOK_KR holds a date on
                        // every header.
                        if (reader["DokumentKorekty"].ToString() == "1")
                            dokument.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                        else
                            dokument.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");

                        dokument.Header.POLE_1 = reader["KodPracownika"].ToString();
                        dokument.Header.POLE_2 = reader["ImieNazwiskoPracownika"].ToString();

                        iloscFV++;

                        // Each document's summary repeats the export window from the settings and
                        // names DATA_WYST as the kind of date used.
                        dokument.Sum.DATA_OD = _exportSettings.DateFrom;
                        dokument.Sum.DATA_DO = _exportSettings.DateTo;
                        dokument.Sum.RODZ_DATA = "DATA_WYST";
                        _dataRPS.Add(dokument);

                    }

                    // This check runs before kluczStary is updated, so it fires on the first row
                    // of each document, under the same condition as the header block.
                    if (kluczStary != klucz)
                    {
                        iloscPozycjiOpakowan = 0;
                        iloscPozycjiSumaProduktu = 0;
                    }

                    kluczStary = klucz;

                    // Flags and ids are parsed with int.Parse, so an empty or non-numeric column
                    // throws and stops the export.
                    var IsCorrectionPosition = int.Parse(reader["CzyPozycjaKorekty"].ToString());

                    FileStruct.RPS_POZ itemsDocument = new RPS_POZ();

                    // A product line (Produkt 1) gets NR_POZ = IdPozycji + 1000000 + its running
                    // count within the document; e.g. IdPozycji 57 on the document's second
                    // product line gives 1000059. Other lines keep IdPozycji.
                    var Prod = int.Parse(reader["Produkt"].ToString());

                    if (Prod == 1)
                    {
                        iloscPozycjiSumaProduktu++;
                        itemsDocument.NR_POZ = int.Parse(reader["IdPozycji"].ToString()) + 1000000 + iloscPozycjiSumaProduktu;
                    }
                    else
                    {
                        itemsDocument.NR_POZ = int.Parse(reader["IdPozycji"].ToString());
                    }

                    itemsDocument.ID_ASO = reader["IdArtykulu"].ToString();
                    itemsDocument.ID_JED = reader["IdJednostki"].ToString();
                    itemsDocument.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    // ID_PROD falls back to DefaultManufacturer exactly as in the ASO records, and
                    // the exception check below compares this resolved value.
                    itemsDocument.ID_PROD = (reader["Producent"].ToString() == string.Empty ? Configuration.DefaultManufacturer : reader["Producent"].ToString());
                    itemsDocument.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    itemsDocument.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());
                    itemsDocument.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    itemsDocument.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                    itemsDocument.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                    var DocSign = reader["SygnaturaDokumentu"].ToString();


                    // Only correction lines on FVk or PRk documents are renumbered from
                    // IdPozycjiOryginalnej, using the same offset and a separate product-line
                    // counter, and only they receive the earlier quantity and values. This method
                    // leaves the _BYLO fields of other lines unset.
                    if ((IsCorrectionPosition == 1) && ((DocSign == "FVk") || (DocSign == "PRk")))
                    {
                        if (Prod == 1)
                        {
                            iloscPozycjiOpakowan++;
                            itemsDocument.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString()) + 1000000 + iloscPozycjiOpakowan;
                        }
                        else
                            itemsDocument.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString());

                        itemsDocument.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                        itemsDocument.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                        itemsDocument.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                    }
                    else
                    {
                        //korekta Ilosc_byl 0 i WartNetto_byl 0
                    }


                    // The manufacturer is compared in the form of the exception list: upper case,
                    // without spaces.
                    bool wyj = false;
                    // The exception list is rebuilt from configuration for every line. A
                    // manufacturer "Ab Cd" is compared as "ABCD", and a match on any entry sets
                    // wyj.
                    foreach (string wyjprod in this.SprWyjatkuProducentow())
                    {
                        if (wyjprod == itemsDocument.ID_PROD.ToUpper().Replace(" ", ""))
                            wyj = true;
                    }

                    if (!wyj)
                    {
                        // "Ceny zakupu" zeroes all sale prices and keeps the purchase price. "Ceny
                        // zakupu w cenie sprzedaży" copies the purchase price into CENA_NETTO,
                        // sets WART_NETTO to quantity × purchase price (3 × 2.50 = 7.50) and
                        // zeroes VAT. "Bez cen" zeroes every price, and any other value leaves the
                        // row's prices as read. In all three cases the earlier net and VAT values
                        // of a correction line are zeroed.
                        switch (Configuration.PriceRange.ToString())
                        {
                            case "Ceny zakupu":
                                {
                                    itemsDocument.CENA_NETTO = 0;
                                    itemsDocument.WART_NETTO = 0;
                                    itemsDocument.WARTOSC_VAT = 0;
                                    itemsDocument.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    itemsDocument.CENA_NETTO_B = 0;
                                    if (IsCorrectionPosition == 1)
                                    {
                                        itemsDocument.WART_NETTO_BYLO = 0;
                                        itemsDocument.WARTOSC_VAT_BYLO = 0;
                                    }
                                    break;
                                }
                            case "Ceny zakupu w cenie sprzedaży":
                                {
                                    // CENA_ZAKUPU is read here before the next lines set it again
                                    // from the same CenaZakupuNetto column, so the order does not
                                    // change the result.
                                    itemsDocument.CENA_NETTO = itemsDocument.CENA_ZAKUPU;
                                    itemsDocument.WART_NETTO = itemsDocument.ILOSC * itemsDocument.CENA_ZAKUPU;
                                    itemsDocument.WARTOSC_VAT = 0;
                                    itemsDocument.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    itemsDocument.CENA_NETTO_B = 0;
                                    if (IsCorrectionPosition == 1)
                                    {
                                        itemsDocument.WART_NETTO_BYLO = 0;
                                        itemsDocument.WARTOSC_VAT_BYLO = 0;
                                    }
                                    break;
                                }
                            case "Bez cen":
                                {
                                    itemsDocument.CENA_NETTO = 0;
                                    itemsDocument.WART_NETTO = 0;
                                    itemsDocument.WARTOSC_VAT = 0;
                                    itemsDocument.CENA_ZAKUPU = 0;
                                    itemsDocument.CENA_NETTO_B = 0;
                                    if (IsCorrectionPosition == 1)
                                    {
                                        itemsDocument.WART_NETTO_BYLO = 0;
                                        itemsDocument.WARTOSC_VAT_BYLO = 0;
                                    }
                                    break;
                                }
                        }
                    }
                    else
                    {
                        //Wyjątek
                        switch (Configuration.PriceRange2.ToString())
                        {
                            // Lines whose manufacturer is on the exception list follow the same
                            // three rules, chosen by PriceRange2 instead of PriceRange; any other
                            // value keeps the row's prices.
                            case "Ceny zakupu":
                                {
                                    itemsDocument.CENA_NETTO = 0;
                                    itemsDocument.WART_NETTO = 0;
                                    itemsDocument.WARTOSC_VAT = 0;
                                    itemsDocument.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    itemsDocument.CENA_NETTO_B = 0;
                                    if (IsCorrectionPosition == 1)
                                    {
                                        itemsDocument.WART_NETTO_BYLO = 0;
                                        itemsDocument.WARTOSC_VAT_BYLO = 0;
                                    }
                                    break;
                                }
                            case "Ceny zakupu w cenie sprzedaży":
                                {
                                    itemsDocument.CENA_NETTO = itemsDocument.CENA_ZAKUPU;
                                    itemsDocument.WART_NETTO = itemsDocument.ILOSC * itemsDocument.CENA_ZAKUPU;
                                    itemsDocument.WARTOSC_VAT = 0;
                                    itemsDocument.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    itemsDocument.CENA_NETTO_B = 0;
                                    if (IsCorrectionPosition == 1)
                                    {
                                        itemsDocument.WART_NETTO_BYLO = 0;
                                        itemsDocument.WARTOSC_VAT_BYLO = 0;
                                    }
                                    break;
                                }
                            case "Bez cen":
                                {
                                    itemsDocument.CENA_NETTO = 0;
                                    itemsDocument.WART_NETTO = 0;
                                    itemsDocument.WARTOSC_VAT = 0;
                                    itemsDocument.CENA_ZAKUPU = 0;
                                    itemsDocument.CENA_NETTO_B = 0;
                                    if (IsCorrectionPosition == 1)
                                    {
                                        itemsDocument.WART_NETTO_BYLO = 0;
                                        itemsDocument.WARTOSC_VAT_BYLO = 0;
                                    }
                                    break;
                                }
                            default :   //Ceny po staremu
                                {
                                    break;
                                }
                        }
                    }


                    //sumowanie
                    iloscPozycji++;
                    // A correction line adds ILOSC minus ILOSC_BYLO, so 5 now against 8 before
                    // adds -3. On other lines ILOSC_BYLO is whatever RPS_POZ holds, because this
                    // method does not set it.
                    sztSuma += itemsDocument.ILOSC - itemsDocument.ILOSC_BYLO;
                    dokument.Items.Add(itemsDocument);
                }//while

                reader.Close();

                // Logged once the reader is exhausted: document count, line count and summed
                // quantity.
                string sum = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-il.szt.kat.,",
                    iloscFV,
                    iloscPozycji,
                    sztSuma,
                    sztSumaKat
                    );

                JallelixLogger.Info(sum);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        /// <summary>
        /// Returns the contractor's PLATNIK_VAT value. A non-numeric id returns 0 without querying,
        /// and any exception from the query or the parse also gives 0, which MapDokH turns into
        /// customer "1".
        /// </summary>
        private decimal PlatnikVat(string ids)
        {
            string query;
            long idKontrahenta;
            if (!long.TryParse(ids, out idKontrahenta))
                return 0;
            query = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);
            decimal platnikVat;
            try
            {
                platnikVat = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());

            }
            catch (Exception)
            {
                platnikVat = 0;
            }
            return platnikVat;
        }

        /// <summary>
        /// Splits the comma-separated ExceptionManufacturer setting after upper-casing it and
        /// removing spaces, dropping empty entries; e.g. "ab c, ,De" gives ABC and DE.
        /// </summary>
        public string[] SprWyjatkuProducentow()
        {
            string wyj = Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            string[] array;
            var separators = new[] { "," };
            array = wyj.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            return array;
        }
    }
}
