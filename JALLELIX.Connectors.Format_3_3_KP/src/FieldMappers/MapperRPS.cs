/*
 * Builds RPS sales documents, each with a header, positions and a summary, from one query that
 * returns one row per position. A new document is started whenever the document id changes from
 * the previous row, so the query must return rows grouped by document; otherwise one document is
 * split into several. Each row adds one position, whose price fields are then rewritten by one of
 * two configured price modes, depending on whether the product's manufacturer is on the exception
 * list. Competition articles then have their id prefixed and prices zeroed. ExportSettings must be
 * set before MapJallelixFields, because both the query generator and the summary dates read it.
 */
using JALLELIX.Common.Helpers;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_KP.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace JALLELIX.Connectors.Format_3_3_KP.FieldMappers
{
    /// <summary>
    /// Implementacja tworząca strukturę do pliku RPS
    /// Zawiera logikę pobierającą odpowiednie dane do rekordów rodzaju RPS.
    /// </summary>
    public class MapperRPS : IFieldMapper
    {
        /// <summary>
        /// Set through ExportSettings and read when the query is generated and the summary dates
        /// are filled in.
        /// </summary>
        ExportSettingsType _exportSettings;

        /// <summary>
        /// Maps the configured display name to a SQL column expression, for example "Pole3" gives
        /// "a.pole3". Any other value, such as "x.col", is returned unchanged.
        /// </summary>
        string _productFieldIdent
        {
            get
            {
                string value = Configuration.ProductFieldIdent;

                if (value == "Nazwa kategorii")
                    return "ka.Nazwa";
                else if (value == "Kategoria wielopoziomowa")
                    return "katree.Nazwa";
                else if (value == "Wyroznik")
                    return "a.wyroznik";
                else if (value == "Producent")
                    return "a.producent";
                else if (value == "Pole1")
                    return "a.pole1";
                else if (value == "Pole2")
                    return "a.pole2";
                else if (value == "Pole3")
                    return "a.pole3";
                else if (value == "Pole4")
                    return "a.pole4";
                else if (value == "Pole5")
                    return "a.pole5";
                else if (value == "Pole6")
                    return "a.pole6";
                else if (value == "Pole7")
                    return "a.pole7";
                else if (value == "Pole8")
                    return "a.pole8";
                else if (value == "Pole9")
                    return "a.pole9";
                else if (value == "Pole10")
                    return "a.pole10";
                else return value;
            }
        }

        /// <summary>
        /// Prefixes "Artykul" to the configured column name, so a setting X is read here as column
        /// ArtykulX. The ASO mapper reads the bare name instead.
        /// </summary>
        string _competitionProductFieldIdent
        {
            get
            {
                return "Artykul" + Configuration.CompetitionProductsFieldIdent;
            }
        }

        /// <summary>
        /// Najważniejsza metoda ładująca strukturę z danymi do ekportu
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Running totals for the closing log line: documents, positions and net quantity.
            var counterDoc = 0;
            var counterPoz = 0;
            decimal sumQuantity = 0;
            decimal sumQuantityKat = 0;
            var list = new List<object>();

            // The generator is handed _exportSettings, so it must already be set.
            string sqlQuery = new SqlQueryGenerator(_exportSettings, "RPS").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(sqlQuery, connection);

                cmd.CommandTimeout = Configuration.ServerTimeout;               
                connection.Open();

                SqlDataReader reader = cmd.ExecuteReader();
                JallelixLogger.Trace("RPS - has rows: " + reader.HasRows.ToString());

                var idDokumentu = string.Empty;
                // Starts empty so the first row with a non-empty id opens a document.
                var idDokumentuOld = string.Empty;
                // This initial item has no Header, Items or Sum. It is replaced as soon as a row's
                // id differs from the previous one.
                var item = new FileStruct.RPS();

                while (reader.Read())
                {
                    idDokumentu = reader["IdDokumentuHandlowego"].ToString();

                    if (idDokumentu != idDokumentuOld)
                    {
                        item = new FileStruct.RPS();
                        item.Header = new FileStruct.RPS_NAG();
                        item.Items = new List<FileStruct.RPS_POZ>();
                        item.Sum = new FileStruct.RPS_SUM();
                        // FV gives FK, FVk gives KFA, PR gives PA and PRk gives KPA. Receipt types
                        // PR and PRk always use customer "1", and any other signature is handled
                        // like FV.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":
                                item.Header.ID_TYP = "FK"; //odpowiednik MG w systemie Asseco
                                item.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                item.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;
                            case "FVk":
                                item.Header.ID_TYP = "KFA"; //odpowiednik KMG w systemie Asseco
                                item.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                item.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;
                            case "PR":
                                item.Header.ID_TYP = "PA"; //odpowiednik PA w systemie Asseco                               
                                item.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                item.Header.ID_KLT = "1";
                                break;
                            case "PRk":
                                item.Header.ID_TYP = "KPA"; //odpowiednik KPA w systemie Asseco
                                item.Header.ID_KLT = "1";
                                item.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;
                            default:
                                item.Header.ID_TYP = "FK"; //odpowiednik MG w systemie Asseco 
                                item.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                item.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;
                        }

                        item.Header.ID_MAG = Configuration.StoreSymbol;

                        item.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        item.Header.ID_WALUTA = reader["Waluta"].ToString();
                        // Convert.ToDateTime parses the text with the current culture.
                        item.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());

                        // if o to, czy to dokument korygujący?
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                item.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            else
                                item.Header.NR_DOK_KR = "";
                        }
                        else
                        {
                            item.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                        }
                        // Non-correction documents get a fixed date parsed from a literal instead
                        // of the original's issue date.
                        if (reader["DokumentKorekty"].ToString() == "1")
                            item.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                        else
                            item.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");

                        item.Header.POLE_1 = reader["KodPracownika"].ToString();//wydawca
                        item.Header.POLE_2 = reader["ImieNazwiskoPracownika"].ToString();//imie i nazwisko pracownika

                        counterDoc = counterDoc + 1;
                        // The summary range comes from the export settings, not from the rows
                        // read.
                        item.Sum.DATA_OD = _exportSettings.DateFrom;
                        item.Sum.DATA_DO = _exportSettings.DateTo;
                        item.Sum.RODZ_DATA = "DATA_WYST";

                        // The document is added when it is created; later positions are added to
                        // the same object through item, so the list holds complete documents by
                        // the end.
                        list.Add(item);
                    }
                    idDokumentuOld = idDokumentu;
                    // The flag must be numeric, or int.Parse throws.
                    var correctionPosition = int.Parse(reader["CzyPozycjaKorekty"].ToString());

                    FileStruct.RPS_POZ pozItem = new FileStruct.RPS_POZ();

                    // For correction positions of FVk or PRk this number is replaced by the
                    // original position's id.
                    pozItem.NR_POZ = int.Parse(reader["IdPozycji"].ToString());
                    pozItem.ID_ASO = reader["IdArtykulu"].ToString();
                    pozItem.ID_JED = reader["IdJednostki"].ToString();
                    pozItem.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    // ID_PROD is always the default manufacturer at this point. The exception
                    // check below compares the product's own manufacturer instead.
                    pozItem.ID_PROD = Configuration.DefaultManufacturer;                    
                    pozItem.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    pozItem.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());
                    pozItem.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    pozItem.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                    pozItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());

                    var docType = reader["SygnaturaDokumentu"].ToString();

                    // Both the flag and a correction signature are needed before the earlier
                    // values are read. A flagged row on another document type skips them.
                    if (correctionPosition == 1 && (docType == "FVk" || docType == "PRk"))
                    {
                        pozItem.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString());
                        pozItem.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                        pozItem.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                        pozItem.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                    }

                    bool isException = false;

                    // The product's manufacturer (or the default one) is compared in the form of the
                    // exception list: uppercased, spaces removed. The configuration is split again
                    // for every row.
                    foreach(var producent in SprWyjatkuProducentow())
                    {
                        // The row's manufacturer, or the default when empty, is normalised the
                        // same way, so "Ab C" matches a configured "ab c".
                        if(producent == (reader["Producent"].ToString() == string.Empty ? Configuration.DefaultManufacturer : reader["Producent"].ToString()).ToUpper().Replace(" ", ""))
                        {
                            isException = true;
                        }
                    }

                    // Exception manufacturers use PriceRange2, all others use PriceRange. A mode
                    // other than the three listed leaves the prices as read from the query.
                    if(!isException)
                    {
                        switch (Configuration.PriceRange.ToString())
                        {
                            // Only the purchase price is kept, and every sales value is zeroed.
                            case "Ceny zakupu":
                                pozItem.CENA_NETTO = 0;
                                pozItem.WART_NETTO = 0;
                                pozItem.WARTOSC_VAT = 0;
                                pozItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.CENA_NETTO_B = 0;

                                if (correctionPosition == 1)
                                {
                                    pozItem.WART_NETTO_BYLO = 0;
                                    pozItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                pozItem.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                // The net value is recalculated as quantity times purchase price,
                                // for example 3 × 2.50 = 7.50. VAT is still taken from the sales
                                // row.
                                pozItem.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                                pozItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.CENA_NETTO_B = 0;
                                if (correctionPosition == 1)
                                {
                                    // This relies on ILOSC_BYLO having been set in the correction
                                    // block above, for example 2.50 × 4 = 10.00.
                                    pozItem.WART_NETTO_BYLO = pozItem.CENA_NETTO * pozItem.ILOSC_BYLO;
                                    pozItem.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                                }
                                break;
                            // Every price and value is zeroed.
                            case "Bez cen":
                                pozItem.CENA_NETTO = 0;
                                pozItem.WART_NETTO = 0;
                                pozItem.WARTOSC_VAT = 0;
                                pozItem.CENA_ZAKUPU = 0;
                                pozItem.CENA_NETTO_B = 0;
                                if (correctionPosition == 1)
                                {
                                    pozItem.WART_NETTO_BYLO = 0;
                                    pozItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Same three modes as above, chosen by the second setting.
                        switch (Configuration.PriceRange2.ToString())
                        {
                            case "Ceny zakupu":
                                pozItem.CENA_NETTO = 0;
                                pozItem.WART_NETTO = 0;
                                pozItem.WARTOSC_VAT = 0;
                                pozItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.CENA_NETTO_B = 0;

                                if (correctionPosition == 1)
                                {
                                    pozItem.WART_NETTO_BYLO = 0;
                                    pozItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                pozItem.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                                pozItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                pozItem.CENA_NETTO_B = 0;

                                if (correctionPosition == 1)
                                {
                                    pozItem.WART_NETTO_BYLO = pozItem.CENA_NETTO * pozItem.ILOSC_BYLO;
                                    pozItem.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                                }
                                break;
                            case "Bez cen":
                                pozItem.CENA_NETTO = 0;
                                pozItem.WART_NETTO = 0;
                                pozItem.WARTOSC_VAT = 0;
                                pozItem.CENA_ZAKUPU = 0;
                                pozItem.CENA_NETTO_B = 0;

                                if (correctionPosition == 1)
                                {
                                    pozItem.WART_NETTO_BYLO = 0;
                                    pozItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }
                    }



                    bool isCompetitionProduct = false;

                    // The competition check runs after the price modes, so its zeroing overrides
                    // whichever mode was applied.
                    if (Configuration.CanExportCompetitionProducts)
                        isCompetitionProduct = reader[_competitionProductFieldIdent].ToString() != string.Empty;

                    //if Artykuł Konkurencyjny
                    if (isCompetitionProduct)
                    {
                        pozItem.ID_ASO = Configuration.PrefixForCompetitionProducts + pozItem.ID_ASO;
                        pozItem.CENA_NETTO = 0;
                        pozItem.WART_NETTO = 0;
                        pozItem.WARTOSC_VAT = 0;
                        pozItem.CENA_ZAKUPU = 0;
                        pozItem.CENA_NETTO_B = 0;
                        // ID_PROD is overwritten here, after the manufacturer exception check has
                        // already used the row's own manufacturer.
                        pozItem.ID_PROD = "KPKON";
                    }

                    counterPoz++;
                    // Adds the net change, so ILOSC 3 with ILOSC_BYLO 5 adds −2.
                    sumQuantity = sumQuantity + (pozItem.ILOSC - pozItem.ILOSC_BYLO);
                    item.Items.Add(pozItem);
                }
                reader.Close();
                // sumQuantityKat is printed in the fourth slot alongside the other totals.
                var sumInfo = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-il.szt.kat.,", counterDoc, counterPoz, sumQuantity, sumQuantityKat);
                JallelixLogger.Info(sumInfo);
                JallelixLogger.Trace("RPS - rows number: " + list.Count.ToString());
                // An existing "RPS" entry wins, and this list is discarded.
                if (!exportedData.ContainsKey("RPS"))
                    exportedData.Add("RPS", list);
            }
        }

        /// <summary>
        /// Must be called before MapJallelixFields.
        /// </summary>
        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }

        // metoda odczytująca znacznik PLATNIK_VAT kontrahenta
        private decimal PlatnikVat(string ids)
        {
            long idKontrahenta;
            // A non-numeric id returns 0 without querying. Parsing it as a long means only digits
            // go into the SQL text.
            if (!long.TryParse(ids, out idKontrahenta))
                return 0;

            var query = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);
            decimal res = 0;
            try
            {
                // Any failure, such as no row or an unparsable value, gives 0.
                res = decimal.Parse((SqlHelper.Instance.GetScalar(query)).ToString());
            }
            catch (Exception e)
            {
                res = 0;
            }
            return res;
        }

        /// <summary>
        /// metoda sprawdza jakich producentow trzeba podmienic i zwraca tablice 
        /// </summary>
        /// <returns></returns>
        public string[] SprWyjatkuProducentow()
        {
            // Uppercases the setting, strips spaces, splits on commas and drops empty parts. For
            // example, "Ab C, ,De" becomes "ABC,,DE", which gives ABC and DE.
            var producenciZWyjatkami = Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            string[] producenci;

            string[] delimiter = { ",", };
            producenci = producenciZWyjatkami.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

            return producenci;
        }
    }
}
