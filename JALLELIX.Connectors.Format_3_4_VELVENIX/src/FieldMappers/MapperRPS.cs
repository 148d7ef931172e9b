/*
 * Builds RPS sales documents from the rows of a query generated for "RPS" from the export
 * settings, which must be assigned through ExportSettings before MapJallelixFields runs, because
 * both the generator and each document's summary date range read them. Rows are grouped into
 * documents by a change of IdDokumentuHandlowego between consecutive rows, so the query has to
 * return one document's rows next to each other. Every row becomes a line whose prices are then
 * overwritten according to PriceRange, or PriceRange2 when its manufacturer is on the exception
 * list from SprWyjatkuProducentow. Counts are logged, and the documents are stored under "RPS"
 * unless that key already exists.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_4_VELVENIX.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_4_VELVENIX.FieldMappers
{
    public class MapperRPS : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Used as DATA_DOK_KR whenever DokumentKorekty is not "1".
        /// </summary>
        private readonly static DateTime DefaultDate = new DateTime(1900,1,1);

        /// <summary>
        /// Translates the configured product field name into a column expression, e.g. "Producent"
        /// gives "a.producent"; a value not in the table, such as "x.kod", is returned as it stands
        /// and so acts as a raw expression.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                // The table is rebuilt on every read and looked up with the default case-sensitive
                // comparer, so "nazwa" does not match "Nazwa" and passes through unchanged.
                var fieldsDict = new Dictionary<string, string>
                {
                    { "Nazwa", "a.Nazwa" },
                    { "Nazwa kategorii", "ka.Nazwa" },
                    { "Kategoria wielopoziomowa", "katree.Nazwa" },
                    { "Wyroznik", "a.wyroznik" },
                    { "Producent", "a.producent" },
                    { "Pole1", "a.pole1" },
                    { "Pole2", "a.pole2" },
                    { "Pole3", "a.pole3" },
                    { "Pole4", "a.pole4" },
                    { "Pole5", "a.pole5" },
                    { "Pole6", "a.pole6" },
                    { "Pole7", "a.pole7" },
                    { "Pole8", "a.pole8" },
                    { "Pole9", "a.pole9" },
                    { "Pole10", "a.pole10" }
                };

                string fieldValue;
                if (!fieldsDict.TryGetValue(Configuration.ProductFieldIdent, out fieldValue))
                {
                    return Configuration.ProductFieldIdent;
                }

                return fieldValue;
            }
        }

        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // These counters feed only the summary log line written after the loop.
            int ileDokumentow = 0;
            int iloscPoz = 0;
            decimal iloscSzt = 0, iloscSztKat = 0;

            List<object> exportedRpsItems = new List<object>();
            SqlQueryGenerator sqlQueryGenerator = new SqlQueryGenerator(_exportSettings, "RPS");
            string query = sqlQueryGenerator.Generate();
            using (var sqlConnection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(query, sqlConnection);
                command.CommandTimeout = Configuration.ServerTimeout;
                sqlConnection.Open();
                SqlDataReader reader = command.ExecuteReader();
                JallelixLogger.Trace("RPS - has rows: " + reader.HasRows);
                string idDokHand = string.Empty;
                // Holds the previous row's document id; comparing it with the current row's id is
                // what opens a new document.
                string idDokHandTemp = string.Empty;
                // The instance created here has no header or item list; the first row whose
                // document id differs from the empty start value replaces it.
                RPS rpsitem = new RPS();
                while (reader.Read())
                {
                    idDokHand = reader["IdDokumentuHandlowego"].ToString();
                    // A document is opened only when the id changes, so a document whose rows are
                    // split by another document's rows becomes two RPS entries with the same
                    // number.
                    if (idDokHand != idDokHandTemp)
                    {
                        rpsitem = new RPS();
                        rpsitem.Header = new RPS_NAG();
                        rpsitem.Items = new List<RPS_POZ>();
                        rpsitem.Sum = new RPS_SUM();

                        // The signature picks the exported type: FV gives FK, FVk gives KFA, PR
                        // gives PA, PRk gives KPA, and any other value falls back to FK; PR and
                        // PRk use the fixed customer "1" instead of IdKontrahenta.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":
                                rpsitem.Header.ID_TYP = "FK";
                                rpsitem.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rpsitem.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;

                            case "FVk":
                                rpsitem.Header.ID_TYP = "KFA";
                                rpsitem.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                rpsitem.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;

                            case "PR":
                                rpsitem.Header.ID_TYP = "PA";
                                rpsitem.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rpsitem.Header.ID_KLT = "1";
                                break;

                            case "PRk":
                                rpsitem.Header.ID_TYP = "KPA";
                                rpsitem.Header.ID_KLT = "1";
                                rpsitem.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;

                            default:
                                rpsitem.Header.ID_TYP = "FK";
                                rpsitem.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rpsitem.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;
                        }
                        rpsitem.Header.ID_MAG = Configuration.StoreSymbol;
                        rpsitem.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        rpsitem.Header.ID_WALUTA = reader["Waluta"].ToString();
                        rpsitem.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());

                        // When the original and corrected ids are equal, only a correction
                        // document carries the original number: ids 10 and 10 with DokumentKorekty
                        // "0" give an empty NR_DOK_KR, and with "1" they give the original number;
                        // unequal ids always give the original number.
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                rpsitem.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            else
                                rpsitem.Header.NR_DOK_KR = "";
                        }
                        else
                            rpsitem.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();

                        if (reader["DokumentKorekty"].ToString() == "1")
                            rpsitem.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataDokumentuKorygowanego"].ToString());
                        else
                            rpsitem.Header.DATA_DOK_KR = DefaultDate;
                        rpsitem.Header.POLE_1 = reader["KodPracownika"].ToString();
                        rpsitem.Header.POLE_2 = reader["ImieNazwiskoPracownika"].ToString();

                        // Counted once per document, not per row.
                        ileDokumentow++;
                        // Every document gets the same summary range from the export settings,
                        // with the date kind fixed to DATA_SPRZ.
                        rpsitem.Sum.DATA_OD = _exportSettings.DateFrom;
                        rpsitem.Sum.DATA_DO = _exportSettings.DateTo;
                        rpsitem.Sum.RODZ_DATA = "DATA_SPRZ"; 

                        // The document is stored as soon as it is opened; later rows of the same
                        // document add their lines through the same reference held in rpsitem.
                        exportedRpsItems.Add(rpsitem);
                    }

                    idDokHandTemp = idDokHand;
                    // DBNull and other non-numeric values make int.Parse throw, which ends the
                    // whole export, since nothing here catches it.
                    int czyPozycjaKorekty = int.Parse(reader["CzyPozycjaKorekty"].ToString());

                    RPS_POZ rpsPoz = new RPS_POZ();
                    rpsPoz.NR_POZ = int.Parse(reader["IdPozycji"].ToString());
                    rpsPoz.NR_ZAM = reader["NumerZamowienia"].ToString();
                    rpsPoz.ID_ASO = reader["IdArtykulu"].ToString();
                    rpsPoz.ID_JED = reader["IdJednostki"].ToString();
                    // An empty value, as DBNull gives, makes decimal.Parse throw.
                    rpsPoz.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    // An empty Producent, which is also what DBNull gives, falls back to
                    // DefaultManufacturer before the exception check below.
                    rpsPoz.ID_PROD = (reader["Producent"].ToString() == string.Empty) ? Configuration.DefaultManufacturer : reader["Producent"].ToString();
                    rpsPoz.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    rpsPoz.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());
                    rpsPoz.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    rpsPoz.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                    rpsPoz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());

                    string documentSignature = reader["SygnaturaDokumentu"].ToString();
                    // Only correction lines on FVk or PRk documents take the original line's
                    // number and the before values; for other lines the _BYLO fields keep the
                    // values a new RPS_POZ starts with.
                    if (czyPozycjaKorekty == 1)
                    {
                        if (documentSignature == "FVk" || documentSignature == "PRk" )
                        {
                            rpsPoz.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString());
                            rpsPoz.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                            rpsPoz.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                            rpsPoz.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                        }
                    }

                    bool isException = false;
                    // The manufacturer is compared in the form of the upper-cased, space-free list.
                    foreach (string producent in SprWyjatkuProducentow())
                    {
                        // Example: ExceptionManufacturer "Acme Co, Beta" yields ACMECO and BETA,
                        // so a line with producer "acme co" matches and uses PriceRange2.
                        if (producent == rpsPoz.ID_PROD.ToUpper().Replace(" ", ""))
                        {
                            isException = true;
                        }
                    }

                    if (!isException)
                    {
                        // A PriceRange value matching none of the three cases leaves the prices
                        // read from the row untouched.
                        switch (Configuration.PriceRange.ToString())
                        {
                            // Keeps only the purchase price; sales prices and values are zeroed,
                            // and so are the before values on correction lines.
                            case "Ceny zakupu":
                                {
                                    rpsPoz.CENA_NETTO = 0;
                                    rpsPoz.WART_NETTO = 0;
                                    rpsPoz.WARTOSC_VAT = 0;
                                    rpsPoz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.CENA_NETTO_B = 0;
                                    if (czyPozycjaKorekty == 1)
                                    {
                                        rpsPoz.WART_NETTO_BYLO = 0;
                                        rpsPoz.WARTOSC_VAT_BYLO = 0;
                                    }
                                }
                                break;

                            // The purchase price replaces the sales price, and the value is the
                            // raw Ilosc times the purchase price, e.g. Ilosc 2 and CenaZakupuNetto
                            // 12.50 give WART_NETTO 25.00 with VAT 0.
                            case "Ceny zakupu w cenie sprzedaży":
                                {
                                    rpsPoz.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.WARTOSC_VAT = 0;
                                    rpsPoz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.CENA_NETTO_B = 0;
                                    if (czyPozycjaKorekty == 1)
                                    {
                                        rpsPoz.WART_NETTO_BYLO = 0;
                                        rpsPoz.WARTOSC_VAT_BYLO = 0;
                                    }
                                }
                                break;

                            // Every price and value is zeroed while quantities are kept.
                            case "Bez cen":
                                {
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
                                }
                                break;
                        }
                    }
                    else
                    {
                        // The same three modes as above, chosen by PriceRange2 and applied only to
                        // lines whose manufacturer is on the exception list; an unmatched value
                        // again leaves the row prices as read.
                        switch (Configuration.PriceRange2.ToString())
                        {
                            case "Ceny zakupu":
                                {
                                    rpsPoz.CENA_NETTO = 0;
                                    rpsPoz.WART_NETTO = 0;
                                    rpsPoz.WARTOSC_VAT = 0;
                                    rpsPoz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.CENA_NETTO_B = 0;
                                    if (czyPozycjaKorekty == 1)
                                    {
                                        rpsPoz.WART_NETTO_BYLO = 0;
                                        rpsPoz.WARTOSC_VAT_BYLO = 0;
                                    }
                                }
                                break;

                            case "Ceny zakupu w cenie sprzedaży":
                                {
                                    rpsPoz.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.WARTOSC_VAT = 0;
                                    rpsPoz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                    rpsPoz.CENA_NETTO_B = 0;
                                    if (czyPozycjaKorekty == 1)
                                    {
                                        rpsPoz.WART_NETTO_BYLO = 0;
                                        rpsPoz.WARTOSC_VAT_BYLO = 0;
                                    }
                                }
                                break;

                            case "Bez cen":
                                {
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
                                }
                                break;
                        }
                    }

                    iloscPoz++;
                    // Units are counted as the change against the before quantity, e.g. ILOSC 3
                    // with ILOSC_BYLO 5 adds -2, while a line whose ILOSC_BYLO is zero adds its
                    // full quantity.
                    iloscSzt += (rpsPoz.ILOSC - rpsPoz.ILOSC_BYLO);

                    // rpsitem is the document opened by the most recent id change, so the line
                    // joins that document.
                    rpsitem.Items.Add(rpsPoz);
                }
                reader.Close();
                JallelixLogger.Info(string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-il.szt.kat.,", ileDokumentow, iloscPoz, iloscSzt, iloscSztKat));
                JallelixLogger.Trace("RPS - rows number: " + exportedRpsItems.Count);
                // When "RPS" already exists, the stored list is kept and the documents built here
                // are discarded.
                if (!exportedData.ContainsKey("RPS"))
                    exportedData.Add("RPS", exportedRpsItems);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set { this._exportSettings = value; }
        }

        /// <summary>
        /// Parses the customer id as a long and returns 0 without querying when that fails, so only
        /// the parsed number enters the statement; any failure of the scalar query or of parsing
        /// its result also yields 0.
        /// </summary>
        private decimal IdPlatnika(string ids)
        {
            long idKontrahenta;
            if (!long.TryParse(ids, out idKontrahenta))
                return 0;
            string query = String.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);
            decimal platnik = 0;
            try
            {
                platnik = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
                platnik = 0; // default
            }
            return platnik;
        }

        /// <summary>
        /// Normalizes ExceptionManufacturer to upper case without spaces and splits it on commas,
        /// dropping empty entries, e.g. "a b,,C," gives AB and C; it is evaluated again for every
        /// row.
        /// </summary>
        public string[] SprWyjatkuProducentow()
        {
            return Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
