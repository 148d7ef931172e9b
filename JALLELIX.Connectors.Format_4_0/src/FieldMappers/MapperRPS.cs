/*
 * Builds sales documents (RPS) from the generated "RPS" query, where each row is one item that
 * also carries its document's header columns. Rows are grouped by IdDokumentuHandlowego. When the
 * id changes from the previous row, a new document is opened, its header is filled from that row,
 * and it is added to the list. Every row then adds one item to the current document. The header
 * type comes from the document signature, and item prices are rewritten by the PriceRange setting
 * or, for manufacturers named in ExceptionManufacturer, by PriceRange2. ExportSettings must be set
 * before mapping, since the query and each document's date range come from it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_4_0.FileStruct;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class MapperRPS : IFieldMapper
    {
        private string _productFieldIdent
        {
            get
            {
                switch (Configuration.ProductFieldIdent)
                {
                    case "Nazwa kategorii": return "ka.Nazwa";
                    case "Kategoria wielopoziomowa": return "katree.Nazwa";
                    case "Wyroznik": return "a.wyroznik";
                    case "Producent": return "a.producent";
                    case "Pole1": return "a.pole1";
                    case "Pole2": return "a.pole2";
                    case "Pole3": return "a.pole3";
                    case "Pole4": return "a.pole4";
                    case "Pole5": return "a.pole5";
                    case "Pole6": return "a.pole6";
                    case "Pole7": return "a.pole7";
                    case "Pole8": return "a.pole8";
                    case "Pole9": return "a.pole9";
                    case "Pole10": return "a.pole10";
                    default: return Configuration.ProductFieldIdent;
                }
            }
        }
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Method used to map JALLELIX fields to ERP structure.
        /// </summary>
        /// <param name="exportedData">Dictionary used in connectors to collect data</param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // Running totals for the Info log line: documents, items, and net quantity (ILOSC
            // minus ILOSC_BYLO over all items).
            var ilosc_dok = 0;
            var ilosc_poz = 0;
            decimal sum_ilosc_poz = 0;
            decimal sum_ilosc_poz_kat1 = 0;

            var rpsList = new List<object>();
            // Passes _exportSettings to the generator, so the value given through ExportSettings
            // shapes the query.
            var query = new SqlQueryGenerator(_exportSettings, "RPS").Generate();

            using (var conn = new SqlConnection(Configuration.ConnectionString))
            {
                var cmd = new SqlCommand(query, conn);
                cmd.CommandTimeout = Configuration.ServerTimeout;
                conn.Open();
                var reader = cmd.ExecuteReader();

                JallelixLogger.Trace("RPS - has rows: " + reader.HasRows);


                // oldIdentifier starts empty, so the first row with a non-empty document id opens
                // a document.
                var oldIdentifier = string.Empty;
                var currentIdentifier = string.Empty;
                RPS rpsDocument = new RPS();


                while (reader.Read())
                {
                    // Ids are compared as their text form.
                    currentIdentifier = reader["IdDokumentuHandlowego"].ToString();
                    // Grouping only compares with the previous row, so the query must return a
                    // document's rows next to each other. If another document's rows come between
                    // them, the same id opens a second RPS entry.
                    if (currentIdentifier != oldIdentifier)
                    {
                        // A new RPS gets fresh header, item list and sum objects; the RPS created
                        // before the loop is never listed.
                        rpsDocument = new RPS();
                   

                        rpsDocument.Header = new RPS_NAG();
                        rpsDocument.Items = new List<RPS_POZ>();
                        rpsDocument.Sum = new RPS_SUM();

                        // FVk becomes KFZ when KorektaFakturaZbiorcza is "1" and KFA otherwise.
                        // Any signature not listed is exported like an invoice, as FK with the
                        // row's client. Receipts and receipt corrections carry the fixed client id
                        // "1" instead of IdKontrahenta.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            /*jeśli typ dokumentu to Faktura (sygnatura "FV") to przyporządkowaneo wartość "FK" do pola ID_TYP nagłówka RPS*/
                            case "FV":
                                rpsDocument.Header.ID_TYP = "FK";
                                // The dates are parsed from their text form. A NULL column turns
                                // into an empty string, which Convert.ToDateTime rejects with a
                                // FormatException that ends the whole mapping.
                                rpsDocument.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rpsDocument.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;

                            case "FVk":
                                var KFZ = string.Empty;
                                KFZ = reader["KorektaFakturaZbiorcza"].ToString();
                                if (KFZ == "1")
                                {
                                    rpsDocument.Header.ID_TYP = "KFZ";
                                }
                                else
                                {
                                    rpsDocument.Header.ID_TYP = "KFA";
                                }
                                rpsDocument.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                rpsDocument.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;

                            /*jeśli typ dokumentu to Paragon (sygnatura "PR") to przyporządkowaneo wartość "PA" do pola ID_TYP nagłówka RPS*/
                            case "PR":
                                rpsDocument.Header.ID_TYP = "PA";
                                rpsDocument.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rpsDocument.Header.ID_KLT = "1";
                                break;

                            /*jeśli typ dokumentu to Korekta Paragonu (sygnatura "PRk") to przyporządkowaneo wartość "KPA" do pola ID_TYP nagłówka RPS*/
                            case "PRk":
                                rpsDocument.Header.ID_TYP = "KPA";
                                rpsDocument.Header.ID_KLT = "1";
                                rpsDocument.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;

                            default:
                                rpsDocument.Header.ID_TYP = "FK";
                                rpsDocument.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rpsDocument.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;

                        }

                        // A non-empty alternative store symbol overrides every row; otherwise a
                        // single-store export gives the configured StoreSymbol, and the row's one
                        // when that is empty or all stores are exported.
                        rpsDocument.Header.ID_MAG = StoreSymbolResolver.ResolveExportStoreSymbol(reader["SymbolMagazynu"].ToString());

                        rpsDocument.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        rpsDocument.Header.ID_WALUTA = reader["Waluta"].ToString();
                        // DateTime.Parse reads the issue date under the current culture.
                        rpsDocument.Header.DATA_WYST = DateTime.Parse(reader["DataWystawienia"].ToString());

                        /* jeżeli dokument jest korygowany to uzupełniamy pola NR_DOK_KR i DATA_DOK_KR danymi dokumentu korygowanego pobranymi z bazy ERP */
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                rpsDocument.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            else
                                rpsDocument.Header.NR_DOK_KR = "";
                        }
                        else
                        {
                            rpsDocument.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                        }

                        // Only documents flagged as corrections get the original issue date; all
                        // others get the fixed date parsed from the literal below.
                        if (reader["DokumentKorekty"].ToString() == "1")
                            rpsDocument.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                        else
                            rpsDocument.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");
                        // POLE_1 and POLE_2 take the employee code and name from the document's
                        // first row only.
                        rpsDocument.Header.POLE_1 = reader["KodPracownika"].ToString();
                        rpsDocument.Header.POLE_2 = reader["ImieNazwiskoPracownika"].ToString();

                        // ilosc_dok grows once per opened document, not once per row.
                        ilosc_dok = ilosc_dok + 1;

                        // Every document's Sum carries the whole export's date range and the date
                        // kind DATA_WYST. Reading DateFrom throws NullReferenceException if
                        // ExportSettings was never set.
                        rpsDocument.Sum.DATA_OD = _exportSettings.DateFrom;
                        rpsDocument.Sum.DATA_DO = _exportSettings.DateTo;
                        rpsDocument.Sum.RODZ_DATA = "DATA_WYST";

                        // The document is listed as soon as its header is built. Later rows add
                        // items to the same object through rpsDocument, so the listed entry gets
                        // them too.
                        rpsList.Add(rpsDocument);
                    }

                    oldIdentifier = currentIdentifier;

                    // CzyPozycjaKorekty must be integer text, with 1 marking a correction item;
                    // NULL or other text throws.
                    int cppoz = int.Parse(reader["CzyPozycjaKorekty"].ToString());
                    var rpsDocItem = new RPS_POZ();
                    // NR_POZ starts as the row's own item id and is replaced by the original
                    // item's id for correction items below.
                    rpsDocItem.NR_POZ = int.Parse(reader["IdPozycji"].ToString());
                    rpsDocItem.ID_ASO = reader["IdArtykulu"].ToString();
                    rpsDocItem.ID_JED = reader["IdJednostki"].ToString();
                    rpsDocItem.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    // An empty manufacturer falls back to Configuration.DefaultManufacturer, and
                    // that value is what gets compared with the exception list below.
                    rpsDocItem.ID_PROD = reader["Producent"].ToString() == string.Empty ? Configuration.DefaultManufacturer : reader["Producent"].ToString();

                    rpsDocItem.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    rpsDocItem.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());
                    rpsDocItem.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    rpsDocItem.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());

                    

                    rpsDocItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());

                    string sygnaturaDokuemtu = reader["SygnaturaDokumentu"].ToString();

                    // Only correction items of FVk or PRk documents get the original item number
                    // and the previous quantity, net value and VAT; other items keep the values
                    // RPS_POZ gives them.
                    if (cppoz == 1 && (sygnaturaDokuemtu == "FVk" || sygnaturaDokuemtu == "PRk"))
                    {
                        rpsDocItem.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString());
                        rpsDocItem.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                        rpsDocItem.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                        rpsDocItem.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                    }

                    // Manufacturers listed as exceptions use PriceRange2; all others use
                    // PriceRange. ID_PROD is compared in the form of the list: upper case,
                    // without spaces.
                    bool isException = false;
                    // For ID_PROD "Abc Co" the compared form is "ABCCO", which matches a list
                    // entry written as "abc co".
                    foreach (string prd in SprWyjatkuProducentow())

                    {
                        if (prd == rpsDocItem.ID_PROD.ToUpper().Replace(" ", "")) { isException = true; }
                    }

                    if (isException == false)
                    {
                        // Three texts are recognised; with any other PriceRange value, the prices
                        // read from the row stay unchanged.
                        switch (Configuration.PriceRange.ToString())
                        {
                            // Keeps only the purchase price; all sale figures become 0, and so do
                            // the previous net value and VAT of correction items.
                            case "Ceny zakupu":
                                rpsDocItem.CENA_NETTO = 0;
                                rpsDocItem.WART_NETTO = 0;
                                rpsDocItem.WARTOSC_VAT = 0;
                                rpsDocItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.CENA_NETTO_B = 0;
                                // The previous values are zeroed whenever cppoz is 1, whatever the
                                // document signature.
                                if (cppoz == 1)
                                {
                                    rpsDocItem.WART_NETTO_BYLO = 0;
                                    rpsDocItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;

                            /*Eksportuje ceny zakupu umieszczone w polu Cena netto pozycji dokumentu.*/
                            case "Ceny zakupu w cenie sprzedaży":
                                rpsDocItem.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                // Net value is quantity times purchase price: Ilosc 2.5 and
                                // CenaZakupuNetto 4.00 give WART_NETTO 10.00, with VAT 0.
                                rpsDocItem.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.WARTOSC_VAT = 0;
                                rpsDocItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.CENA_NETTO_B = 0;
                                if (cppoz == 1)
                                {
                                    rpsDocItem.WART_NETTO_BYLO = 0;
                                    rpsDocItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;

                            /*Wszystkie pola dotyczące cen zawierają wartość zerową.*/
                            case "Bez cen":
                                rpsDocItem.CENA_NETTO = 0;
                                rpsDocItem.WART_NETTO = 0;
                                rpsDocItem.WARTOSC_VAT = 0;
                                rpsDocItem.CENA_ZAKUPU = 0;
                                rpsDocItem.CENA_NETTO_B = 0;
                                if (cppoz == 1)
                                {
                                    rpsDocItem.WART_NETTO_BYLO = 0;
                                    rpsDocItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Same three cases as above, chosen by PriceRange2 for exception
                        // manufacturers; other values again leave the row's prices as read.
                        switch (Configuration.PriceRange2.ToString())
                        {
                            case "Ceny zakupu":
                                rpsDocItem.CENA_NETTO = 0;
                                rpsDocItem.WART_NETTO = 0;
                                rpsDocItem.WARTOSC_VAT = 0;
                                rpsDocItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.CENA_NETTO_B = 0;
                                if (cppoz == 1)
                                {
                                    rpsDocItem.WART_NETTO_BYLO = 0;
                                    rpsDocItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;

                            /*Eksportuje ceny zakupu umieszczone w polu Cena netto pozycji dokumentu.*/
                            case "Ceny zakupu w cenie sprzedaży":
                                rpsDocItem.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.WARTOSC_VAT = 0;
                                rpsDocItem.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rpsDocItem.CENA_NETTO_B = 0;
                                if (cppoz == 1)
                                {
                                    rpsDocItem.WART_NETTO_BYLO = 0;
                                    rpsDocItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;

                            /*Wszystkie pola dotyczące cen zawierają wartość zerową.*/
                            case "Bez cen":
                                rpsDocItem.CENA_NETTO = 0;
                                rpsDocItem.WART_NETTO = 0;
                                rpsDocItem.WARTOSC_VAT = 0;
                                rpsDocItem.CENA_ZAKUPU = 0;
                                rpsDocItem.CENA_NETTO_B = 0;
                                if (cppoz == 1)
                                {
                                    rpsDocItem.WART_NETTO_BYLO = 0;
                                    rpsDocItem.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        }
                    }

                    var korektaFakturaZbiorcza = string.Empty;
                    korektaFakturaZbiorcza = reader["KorektaFakturaZbiorcza"].ToString();
                    // When KorektaFakturaZbiorcza is "1", NR_DOK_KLT gets
                    // NumerDokumentuKorygowanegoFakturyZbiorczej; otherwise it is left as RPS_POZ
                    // sets it.
                    if (korektaFakturaZbiorcza == "1")
                        rpsDocItem.NR_DOK_KLT = reader["NumerDokumentuKorygowanegoFakturyZbiorczej"].ToString();

                    // ilosc_poz counts every row, since each row is one item.
                    ilosc_poz = ilosc_poz + 1;
                    rpsDocument.Items.Add(rpsDocItem);
                    // Adds the item's net quantity; a correction item with IloscBylo 5 and Ilosc 3
                    // adds -2.
                    sum_ilosc_poz = sum_ilosc_poz + (rpsDocItem.ILOSC - rpsDocItem.ILOSC_BYLO);
                }
                reader.Close();

                // Logged at Info once all rows are read, with the document, item and quantity
                // totals gathered above.
                var logTxt = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-il.szt.kat.,", ilosc_dok, ilosc_poz, sum_ilosc_poz, sum_ilosc_poz_kat1);
                JallelixLogger.Info(logTxt);

                JallelixLogger.Trace("RPS - rows number: " + rpsList.Count);

                // An existing "RPS" entry in exportedData is kept and this list is dropped.
                if (!exportedData.ContainsKey("RPS")) exportedData.Add("RPS", rpsList);
            }
        }

        public ExportSettingsType ExportSettings { set { _exportSettings = value; } }

        private decimal PlatnikVat(string ids)
        {
            long idKontrahenta;
            if (!long.TryParse(ids, out idKontrahenta)) return 0;

            var query = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);

            decimal val;

            try
            {
                val = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
                val = 0;
            }
            return val;

        }

        /// <summary>
        /// Upper-cases the configured list, removes every space and splits on commas, dropping
        /// empty entries; for example, "abc co, Xyz,," gives ABCCO and XYZ. A null
        /// ExceptionManufacturer throws NullReferenceException.
        /// </summary>
        public string[] SprWyjatkuProducentow()
        //ChceckProducentException
        {
            var listaWyjatkuProd = Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            string[] prodException = listaWyjatkuProd.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            return prodException;

        }
    }
}
