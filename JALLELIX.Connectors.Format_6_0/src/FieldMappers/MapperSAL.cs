/*
 * Builds the SAL sales section from the SQL text SqlQueryGenerator returns for "SAL", one row per
 * document line. Consecutive rows with the same IdDokumentuHandlowego form one SAL object: the
 * first such row fills the header and sum, and every row adds a SAL_POZ item. Header customers
 * become "1" for receipts and for customers whose PLATNIK_VAT lookup gives 0. Item prices are
 * rewritten by PriceRange, or by PriceRange2 for producers listed in ExceptionManufacturer. Counts
 * are logged after reading, and the list goes under "SAL" only if that key is absent.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_6_0.FileStruct;
using System.Data.SqlClient;
using JALLELIX.Common.Helpers;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class MapperSAL : IFieldMapper
    {
        /// <summary>
        /// It supplies the query generator and the sum date range, so ExportSettings must be set
        /// before MapJallelixFields.
        /// </summary>
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Translates the configured label into a column expression. "Nazwa kategorii" gives
        /// ka.Nazwa, "Kategoria wielopoziomowa" gives katree.Nazwa, and "Wyroznik", "Producent" and
        /// "Pole1" to "Pole10" give the matching lowercase a. column. Any other text is returned
        /// unchanged.
        /// </summary>
        private string _productFieldIdent  // Ustawianie z jakiego pola pobierane bedzie Pozycja1
        {
            get
            {
                string pfi = JALLELIX.Common.JallelixConf.Configuration.ProductFieldIdent;
                if (pfi == "Nazwa kategorii") { return "ka.Nazwa"; }
                else if (pfi == "Kategoria wielopoziomowa") { return "katree.Nazwa"; }
                else if (pfi == "Wyroznik") { return "a.wyroznik"; }
                else if (pfi == "Producent") { return "a.producent"; }
                else if (pfi == "Pole1") { return "a.pole1"; }
                else if (pfi == "Pole2") { return "a.pole2"; }
                else if (pfi == "Pole3") { return "a.pole3"; }
                else if (pfi == "Pole4") { return "a.pole4"; }
                else if (pfi == "Pole5") { return "a.pole5"; }
                else if (pfi == "Pole6") { return "a.pole6"; }
                else if (pfi == "Pole7") { return "a.pole7"; }
                else if (pfi == "Pole8") { return "a.pole8"; }
                else if (pfi == "Pole9") { return "a.pole9"; }
                else if (pfi == "Pole10") { return "a.pole10"; }
                else { return pfi; }
            }
        }

        /// <summary>
        /// Maps JALLELIX Format 6.0 fields for SAL - OPTIMISED
        /// </summary>
        /// <param name="exportedData"></param>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
            // ilDokSAL counts headers, ilPozSAL items, and ilSztSAL the net pieces, which is
            // quantity minus quantity-was.
            int ilDokSAL = 0;
            int ilPozSAL = 0;
            decimal ilSztSAL = 0;
            decimal ilSztSalPlusKAT = 0;

            List<object> resultList = new List<object>();                
            string strQuery = new SqlQueryGenerator(_exportSettings, "SAL").Generate();
            using (SqlConnection conn = new SqlConnection(JALLELIX.Common.JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand mqMasterQuery = new SqlCommand(strQuery, conn);
                mqMasterQuery.CommandTimeout = JALLELIX.Common.JallelixConf.Configuration.ServerTimeout;
                conn.Open();
                SqlDataReader rd = mqMasterQuery.ExecuteReader();
                JALLELIX.Common.Helpers.JallelixLogger.Trace("SAL - has rows: " + rd.HasRows.ToString());

                // Grouping depends on one document's rows arriving together: if an id comes back
                // after another document, a second SAL with a repeated header is created.
                string idDokumentu = string.Empty;
                string idDokumentuOld = string.Empty;
                SAL sal = new SAL();
                while (rd.Read())
                {
                    //zmienne pomocnicze do optymalizacji
                    idDokumentu = rd["IdDokumentuHandlowego"].ToString();

                    // Example: rows with ids 10, 10, 11 create two SAL objects, the first with two
                    // items and the second with one.
                    if (idDokumentu != idDokumentuOld)
                    {

                        sal = new SAL
                        {
                            Header = new SAL_NAG(),
                            Items = new List<SAL_POZ>(),
                            Sum = new SAL_SUM()
                        };
                        // FV maps to INV, FVk to INC, PR to REC and PRk to RCC, and any other
                        // signature falls back to INV. Both receipt types get customer "1" instead
                        // of the row's IdKontrahenta.
                        switch (rd["SygnaturaDokumentu"].ToString())        // faktura, faktura korekta, paragon, paragon korekta       // TYPE_ID - stala wartosc wpisana 
                        {
                            case "FV":
                                sal.Header.TYPE_ID  = "INV";
                                sal.Header.SALE_DATE = Convert.ToDateTime(rd["DataSprzedazy"].ToString());
                                sal.Header.CUSTOMER_ID  = rd["IdKontrahenta"].ToString();                                 
                                break;                                                          //grupaJALLELIX klient-faktura grupy Calvilio
                            case "FVk":
                                sal.Header.TYPE_ID  = "INC";
                                sal.Header.CUSTOMER_ID = rd["IdKontrahenta"].ToString();
                                sal.Header.SALE_DATE = Convert.ToDateTime(rd["DataSprzedazy"].ToString());
                                break;                                                          //grupaJALLELIX klient- korekta do faktury gr Calvilio
                            case "PR":
                                sal.Header.TYPE_ID  = "REC";
                                sal.Header.SALE_DATE = Convert.ToDateTime(rd["DataSprzedazy"].ToString());
                                sal.Header.CUSTOMER_ID  = "1";
                                break;                                                          //grupaJALLELIX grupaCalvilio-gr.Calvilio
                            case "PRk":
                                sal.Header.TYPE_ID  = "RCC";
                                sal.Header.CUSTOMER_ID  = "1";
                                sal.Header.SALE_DATE = Convert.ToDateTime(rd["DataSprzedazy"].ToString());
                                break;                                                            //grupaJALLELIX gr.Calvilio- korekta                           
                            default:
                                sal.Header.TYPE_ID  = "INV";
                                sal.Header.SALE_DATE = Convert.ToDateTime(rd["DataSprzedazy"].ToString());
                                sal.Header.CUSTOMER_ID  = rd["IdKontrahenta"].ToString();                                      
                                break;
                        }
                        // The header customer is checked against KONTRAHENT, and a result of 0
                        // (also returned on any lookup failure) replaces it with the retail id
                        // "1". For example, customer "57" with PLATNIK_VAT 0 is exported as "1".
                        // Receipts already carry "1", so for them the result changes nothing.
                        string ids      = sal.Header.CUSTOMER_ID;
                        decimal platnikVat;   
                        platnikVat      = PlatnikVat(ids);
                        if (platnikVat == 0) 
                        {
                            sal.Header.CUSTOMER_ID = "1"; 
                        }
                        // SAL headers always use StoreSymbol, even when CUS records use
                        // StoreSymbolAlternative.
                        sal.Header.BRANCH_ID        = JALLELIX.Common.JallelixConf.Configuration.StoreSymbol;                                   // po za zmienna
                        sal.Header.DOC_ID           = rd["NumerDokumentu"].ToString();                               
                        sal.Header.CURRENCY_ID      = rd["Waluta"].ToString();
                        sal.Header.ISSUE_DATE       = Convert.ToDateTime(rd["DataWystawienia"].ToString());                          
                        // When the original and corrected document ids are equal, only a
                        // correction document refers to the original number and any other document
                        // gets an empty reference. When the ids differ, the original number is
                        // always taken.
                        if (rd["IdDokumentuOryginalnego"].ToString() == rd["IdDokumentuKorygowanego"].ToString())
                        {
                            if (rd["DokumentKorekty"].ToString() == "1") sal.Header.COR_DOC_ID = rd["NumerDokumentuOryginalnego"].ToString();
                            else sal.Header.COR_DOC_ID = "";                                                                          
                        }
                        else
                        {
                            sal.Header.COR_DOC_ID      = rd["NumerDokumentuOryginalnego"].ToString();                                 
                        }
                        // Non-correction documents get the fixed date 1900-01-01 instead of an
                        // empty value, so COR_DOC_DATE is always set.
                        if (rd["DokumentKorekty"].ToString() == "1") sal.Header.COR_DOC_DATE   = Convert.ToDateTime(rd["DataWystawieniaDokumentuOryginalnego"].ToString());
                        else sal.Header.COR_DOC_DATE = Convert.ToDateTime("1900-01-01 00:00:00.000");
                        ilDokSAL = ilDokSAL + 1;
                        // Every header's sum carries the same date range from the export settings.
                        sal.Sum.FROM_DATE           = _exportSettings.DateFrom;                 
                        sal.Sum.TO_DATE             = _exportSettings.DateTo;                                 
                        resultList.Add(sal);
                    }                   
                    idDokumentuOld  = idDokumentu;
                   
                    // The flag is read for every row, not only for correction documents, and a
                    // non-numeric value throws.
                    int czyPozycjaKorekty = int.Parse(rd["CzyPozycjaKorekty"].ToString());                               
                    //pola pomocnicze
                    SAL_POZ sal_poz = new SAL_POZ
                    {
                        ITEM            = int.Parse(rd["IdPozycji"].ToString()),
                        PRODUCT_ID      = rd["IdArtykulu"].ToString(),
                        MEASURE_UNIT_ID = rd["IdJednostki"].ToString(),
                        QUANTITY        = Decimal.Parse(rd["Ilosc"].ToString()),
                        PRODUCER_ID     = rd["Producent"].ToString() == string.Empty ? JALLELIX.Common.JallelixConf.Configuration.DefaultManufacturer : rd["Producent"].ToString(),   //TU - wartosc producenta
                        NET_PRICE       = Decimal.Parse(rd["CenaNettoPoRabacie"].ToString()),
                        NET_VALUE       = Decimal.Parse(rd["WartoscNettoPozycji"].ToString()),
                        VAT_VALUE       = Decimal.Parse(rd["WartoscVATPozycji"].ToString()),
                        PURCHASE_PRICE  = Decimal.Parse(rd["CenaZakupuNetto"].ToString())                     
                    };
                    string sygnatura    = rd["SygnaturaDokumentu"].ToString();
                    // Only correction items on FVk or PRk documents take the original line number
                    // as ITEM and fill the -WAS fields. Other items keep whatever SAL_POZ sets
                    // those fields to, and the quantity total below subtracts QUANTITY_WAS.
                    if (czyPozycjaKorekty == 1 && (sygnatura == "FVk" || sygnatura == "PRk"))
                    {
                        sal_poz.ITEM            = int.Parse(rd["IdPozycjiOryginalnej"].ToString());            
                        sal_poz.QUANTITY_WAS    = decimal.Parse(rd["IloscBylo"].ToString());
                        sal_poz.NET_VALUE_WAS   = decimal.Parse(rd["WartoscNettoPozycjiBylo"].ToString());
                        sal_poz.VAT_VALUE_WAS   = decimal.Parse(rd["WartoscVATPozycjiBylo"].ToString());                   
                    }
                    // The exception list is rebuilt from configuration for each item. A
                    // PRODUCER_ID of "Foo Bar" matches a configured "FOO BAR" or "foobar", because
                    // both sides are upper-cased and stripped of spaces.
                    string[] prod   = SprWyjatkuProducentow();
                    bool rezWyjatek = false; 
                    foreach (string p in prod)
                    {
                        // PRODUCER_ID is compared in the form of the exception list: upper case,
                        // without spaces.
                        if (p == sal_poz.PRODUCER_ID.ToUpper().Replace(" ", ""))
                        {
                            rezWyjatek = true;
                        }                      
                    }
                    // Producers not on the list follow PriceRange, listed ones follow PriceRange2.
                    // Both switches have the same three cases, and any other setting leaves the
                    // prices read from the row untouched.
                    if (!rezWyjatek)
                    {
                        switch (JALLELIX.Common.JallelixConf.Configuration.PriceRange.ToString())
                        {
                            // Sale values are cleared and only the net purchase price is exported.
                            case "Ceny zakupu":       
                               sal_poz.NET_PRICE    = 0;
                               sal_poz.NET_VALUE    = 0;
                               sal_poz.VAT_VALUE    = 0;
                               sal_poz.PURCHASE_PRICE = decimal.Parse(rd["CenaZakupuNetto"].ToString());
                               sal_poz.NET_VALUE_WAS = 0;
                               if (czyPozycjaKorekty == 1)
                               {                                
                                   sal_poz.NET_VALUE_WAS     = 0;
                                   sal_poz.VAT_VALUE_WAS     = 0;
                               }
                                break;
                            // The purchase price stands in for the sale price, e.g. quantity 4 at
                            // purchase price 2.50 gives NET_PRICE 2.50, NET_VALUE 10.00 and
                            // VAT_VALUE 0.
                            case "Ceny zakupu w cenie sprzedaży":
                               sal_poz.NET_PRICE    = decimal.Parse(rd["CenaZakupuNetto"].ToString());
                               sal_poz.NET_VALUE    = Decimal.Parse(rd["Ilosc"].ToString()) * Decimal.Parse(rd["CenaZakupuNetto"].ToString());
                               sal_poz.VAT_VALUE    = 0;
                               sal_poz.PURCHASE_PRICE = decimal.Parse(rd["CenaZakupuNetto"].ToString());                            
                               sal_poz.NET_VALUE_WAS = 0;
                               if (czyPozycjaKorekty == 1)
                               {                                
                                   sal_poz.NET_VALUE_WAS     = 0;
                                   sal_poz.VAT_VALUE_WAS     = 0;
                               }
                                break;
                            // Every price and value field of the item is exported as zero.
                            case "Bez cen":
                               sal_poz.NET_PRICE     = 0;
                               sal_poz.NET_VALUE     = 0;
                               sal_poz.VAT_VALUE     = 0;
                               sal_poz.PURCHASE_PRICE = 0;
                               sal_poz.NET_VALUE_WAS = 0;
                               if (czyPozycjaKorekty == 1)
                               {                                
                                   sal_poz.NET_VALUE_WAS     = 0;
                                   sal_poz.VAT_VALUE_WAS     = 0;
                               }
                               break;
                        }
                    }
                    else
                    {
                        // Same three cases for exception producers, driven by the second price
                        // setting.
                        switch (JALLELIX.Common.JallelixConf.Configuration.PriceRange2.ToString())
                        {
                            case "Ceny zakupu":
                                sal_poz.NET_PRICE = 0;
                                sal_poz.NET_VALUE = 0;
                                sal_poz.VAT_VALUE = 0;
                                sal_poz.PURCHASE_PRICE = decimal.Parse(rd["CenaZakupuNetto"].ToString());
                                sal_poz.NET_VALUE_WAS = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    sal_poz.NET_VALUE_WAS = 0;
                                    sal_poz.VAT_VALUE_WAS = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                sal_poz.NET_PRICE = decimal.Parse(rd["CenaZakupuNetto"].ToString());
                                sal_poz.NET_VALUE = Decimal.Parse(rd["Ilosc"].ToString()) * Decimal.Parse(rd["CenaZakupuNetto"].ToString());
                                sal_poz.VAT_VALUE = 0;
                                sal_poz.PURCHASE_PRICE = decimal.Parse(rd["CenaZakupuNetto"].ToString());
                                sal_poz.NET_VALUE_WAS = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    sal_poz.NET_VALUE_WAS = 0;
                                    sal_poz.VAT_VALUE_WAS = 0;
                                }
                                break;
                            case "Bez cen":
                                sal_poz.NET_PRICE = 0;
                                sal_poz.NET_VALUE = 0;
                                sal_poz.VAT_VALUE = 0;
                                sal_poz.PURCHASE_PRICE = 0;
                                sal_poz.NET_VALUE_WAS = 0;
                                if (czyPozycjaKorekty == 1)
                                {
                                    sal_poz.NET_VALUE_WAS = 0;
                                    sal_poz.VAT_VALUE_WAS = 0;
                                }
                                break;
                        }
                    }
                    
                    // Adds the change in quantity: a correction item with quantity 3 that was 5
                    // adds -2, and an item whose QUANTITY_WAS is 0 adds its full quantity.
                    ilPozSAL            = ilPozSAL + 1;
                    ilSztSAL            = ilSztSAL     + (sal_poz.QUANTITY - sal_poz.QUANTITY_WAS);                 
                    sal.Items.Add(sal_poz);                                                    // wysyła nowa pozycje do .Items
                }
                rd.Close();
                // The summary is logged at Info level after the reader is closed; the row-count
                // trace that follows counts documents, not items.
                string SALSammary       = string.Format("Suma SAL: {0}-il.dok., {1}-il.poz., {2}-il.szt., {3}-il.szt.kat.,", ilDokSAL, ilPozSAL, ilSztSAL, ilSztSalPlusKAT);
                JALLELIX.Common.Helpers.JallelixLogger.Info(SALSammary);

                JALLELIX.Common.Helpers.JallelixLogger.Trace("SAL - rows number: " + resultList.Count.ToString());
                // An existing SAL entry is kept and this list is discarded.
                if (!exportedData.ContainsKey("SAL")) exportedData.Add("SAL", resultList);
            }           
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        /// <summary>
        /// Metoda pomocnicza, jesli przesle customer_id i wpisze do SAL
        /// Ustawia customer_id dla '' na wartosc 1 
        /// </summary>
        /// <param name="ids"></param>
        /// <returns>decimal id_platnika{0,1}</returns>
        private decimal PlatnikVat(string ids)
        {   
            // A customer id that is not a whole number returns 0 without a query, so an empty id
            // counts as a non-payer. Only the parsed number, not the raw text, is formatted into
            // the SQL.
            long idNumber;
            if (!long.TryParse(ids, out idNumber)) return 0;
            string query = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idNumber);    
            decimal platnikID = 0;
            try
            {
                // Any exception, including one from a null or non-numeric scalar, is caught and
                // yields 0, which the caller treats as a non-VAT payer.
                platnikID = decimal.Parse(SqlHelper.Instance.GetScalar(query).ToString());
            }
            catch (Exception)
            {
               platnikID = 0;
            }
            return platnikID;
        }
        /// <summary>
        /// Metoda pomocnicza,Tworzy liste do weryfikacji Producentow, dla których nastąpią wyjątki 
        /// podczas eksportu poz. faktura TORTAVEL
        /// </summary>
        /// <returns>tablica string </returns>
        public string[] SprWyjatkuProducentow()
        {
            // The whole setting is upper-cased and stripped of spaces, then split on commas with
            // empty entries dropped. For example, "Foo Bar, ,baz" gives FOOBAR and BAZ.
            string prod = JALLELIX.Common.JallelixConf.Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");                // usuniecie spacji z wartości
            string[] producenci;             
            string[] separator      = new string[] { "," };                                                                           //rozdzielenie po przecinku, usuniecie pustych wartosci ktore mogly powstac
            producenci              = prod.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            return producenci;
        }
    }
}
