/*
 * Reads sales document lines from the database, one row per line, and folds consecutive rows with
 * the same document id into RPS documents, each with a header, items and a summary. The header's
 * type and customer come from the document signature. Customers that are not VAT payers are
 * replaced by "1". Each item's prices are rewritten by the price mode configured for ordinary
 * manufacturers or for listed exception manufacturers. Counts of documents, items and net quantity
 * are logged, and the list is stored under "RPS" unless that key is present. ExportSettings must
 * be assigned first, since the query generator and every summary read it.
 */
using JALLELIX.Common;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Misc;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FileStruct;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FieldMappers
{
    public class MapperRPS : IFieldMapper
    {
        private ExportSettingsType _exportSettings;

        /// <summary>
        /// Translates the configured product field name into a column expression: "Pole3" gives
        /// "a.pole3" and "Nazwa kategorii" gives "ka.Nazwa". Any other value, including one already
        /// written as a column, is returned unchanged.
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                switch (JallelixConf.Configuration.ProductFieldIdent)
                {
                    case "Nazwa kategorii":
                        return "ka.Nazwa";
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

        #region IFieldMapper Members

        public void MapJallelixFields(ref Dictionary<string, List<Object>> exportedData)
        {
            // These three counters only feed the summary line logged at the end.
            int nowe_faktury = 0;   //zliczam nowe faktury
            int nowe_pozycje = 0;   //zliczam nowe pozycje
            decimal nowe_ilosci = 0;  //zliczam nowe ilosci


            List<object> data = new List<object>();
            // The statement is built from _exportSettings, so ExportSettings has to be assigned
            // before this method runs.
            var sqlGenerator = new SqlQueryGenerator(_exportSettings, "RPS");
            string sqlStmt = sqlGenerator.Generate();

            using (SqlConnection conn = new SqlConnection(JallelixConf.Configuration.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sqlStmt, conn);
                cmd.CommandTimeout = JallelixConf.Configuration.ServerTimeout;
                conn.Open();

                SqlDataReader reader = cmd.ExecuteReader();
                JallelixLogger.Trace("RPS - has rows: " + reader.HasRows);

                // nr_dok_old remembers the previous row's document id, and a change of id opens a
                // new document. The query therefore has to return each document's rows next to
                // each other. Otherwise one document is split into several RPS entries, each with
                // its own header.
                string nr_dok = string.Empty;       //przechowująca faktury
                string nr_dok_old = string.Empty;   //przechowująca stara faturę


                // rps is the document currently being filled. Each row's item is attached to it
                // until the document id changes.
                RPS rps = new RPS();    //do zmiany po dokumnecie

                while (reader.Read())
                {
                    nr_dok = reader["IdDokumentuHandlowego"].ToString();

                    if (nr_dok != nr_dok_old)   //wejscie nowego dokumentu
                    {
                        rps = new RPS();
                        rps.Header = new RPS_NAG();
                        rps.Items = new List<RPS_POZ>();
                        rps.Sum = new RPS_SUM();

                        // FV maps to FK, FVk to KFA, PR to PA and PRk to KPA, and any unknown
                        // signature is treated like FV. Receipts (PR and PRk) always use customer
                        // "1". The other types take IdKontrahenta.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":      //faktura sprzedaży
                                rps.Header.ID_TYP = "FK";
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rps.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                break;
                            case "FVk":     //korekta faktury sprzedaży
                                rps.Header.ID_TYP = "KFA";
                                rps.Header.ID_KLT = reader["IdKontrahenta"].ToString();
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                break;
                            case "PR":      //paragon
                                rps.Header.ID_TYP = "PA";
                                rps.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());
                                rps.Header.ID_KLT = "1";
                                break;
                            case "PRk":     //korekta paragonu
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

                        //sprawdzenie czy kontrahent jest platnikiem vat
                        string id_klt = rps.Header.ID_KLT;
                        // PlatnikVat returns 0 for a non-VAT payer, for a non-numeric id and for
                        // an unreadable flag, and each of these sets the customer to "1". Example:
                        // customer "57" with flag 0 becomes "1", and with flag 1 it stays "57".
                        // Receipts already carry "1", so that id is looked up as well.
                        if (PlatnikVat(id_klt) == 0)
                            rps.Header.ID_KLT = "1";

                        rps.Header.ID_MAG = JallelixConf.Configuration.StoreSymbol;
                        rps.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        rps.Header.ID_WALUTA = reader["Waluta"].ToString();
                        // Dates are converted from their string form with Convert.ToDateTime,
                        // which uses the current culture. An empty or unparsable value throws and
                        // stops the export.
                        rps.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());

                        // When the original and corrected ids are equal, the original number is
                        // used only if DokumentKorekty is "1", and otherwise the field is empty.
                        // When the ids differ, the original number is always used. Example: ids 10
                        // and 10 with flag "0" give an empty number, and ids 10 and 12 give the
                        // original number.
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                rps.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            else
                                rps.Header.NR_DOK_KR = "";
                        }
                        else
                        {
                            rps.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                        }

                        // The date follows the same choice as the number. The case that leaves the
                        // number empty gets 1900-01-01 as the corrected-document date.
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                rps.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                            else
                                rps.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");
                        }
                        else
                        {
                            rps.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                        }

                        nowe_faktury++;

                        // Every document gets the same summary period from the export settings,
                        // marked as based on the issue date.
                        rps.Sum.DATA_OD = _exportSettings.DateFrom;
                        rps.Sum.DATA_DO = _exportSettings.DateTo;
                        rps.Sum.RODZ_DATA = "DATA_WYST";

                        // The document is added while it still has no items. Items added to
                        // rps.Items later still reach this entry because they go into the same
                        // Items list.
                        data.Add(rps);
                    }

                    // Updated on every row, so each row is compared with the one just before it.
                    nr_dok_old = nr_dok;

                    //-----------------------
                    //uzupełnianie pozycji
                    //-----------------------

                    int czy_korekta = int.Parse(reader["CzyPozycjaKorekty"].ToString());

                    // Every row, including the one that opened the document, becomes one item of
                    // the current document. All numeric columns go through int.Parse or
                    // decimal.Parse, so one bad value aborts the whole RPS export.
                    RPS_POZ rps_poz = new RPS_POZ();
                    rps_poz.NR_POZ = int.Parse(reader["IdPozycji"].ToString());
                    rps_poz.ID_ASO = reader["IdArtykulu"].ToString();
                    rps_poz.ID_JED = reader["IdJednostki"].ToString();
                    rps_poz.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    rps_poz.ID_PROD = reader["Producent"].ToString() == string.Empty ? JallelixConf.Configuration.DefaultManufacturer : reader["Producent"].ToString();
                    rps_poz.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    rps_poz.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());
                    rps_poz.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    rps_poz.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());
                    rps_poz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());  //wstawienie ceny zakupu wg Jallelix-ID0001464


                    //uzupełnianie pozycji dla korekty
                    if (czy_korekta == 1)
                    {
                        // For a correction line, the item number points to the original position,
                        // and the BYLO fields hold the quantity and values from before the
                        // correction.
                        rps_poz.NR_POZ = int.Parse(reader["IdPozycjiOryginalnej"].ToString());   //nr pozycjiOrygianlnej - wg Jallelix-ID0001464
                        rps_poz.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                        rps_poz.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                        rps_poz.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                    }


                    //ustawianie cen zakupu dla wyjątków producentów
                    bool wyjatek = false;

                    // The manufacturer is compared in the form of the list: upper case, without
                    // spaces.
                    foreach (string wyjatek_prod in SprWyjatkuProducentow())
                    {
                        // Example: ExceptionManufacturer "Ab Cd, Ef" gives "ABCD" and "EF", so an
                        // item producer "ab cd" matches. The exception list is rebuilt from
                        // configuration for every row.
                        if (wyjatek_prod == rps_poz.ID_PROD.ToUpper().Replace(" ", ""))
                            wyjatek = true;
                    }

                    // Ordinary manufacturers follow PriceRange, and exception manufacturers follow
                    // PriceRange2. Both switches have the same three modes. Any other mode leaves
                    // the prices as read from the row.
                    if (wyjatek == false)
                    {

                        switch (JallelixConf.Configuration.PriceRange.ToString())
                        {
                            // Purchase-price mode zeroes the sale prices and values and keeps only
                            // the purchase price. For a correction, the previous net value is
                            // taken from the purchase value before the correction.
                            case "Ceny zakupu":
                                rps_poz.CENA_NETTO = 0;
                                rps_poz.WART_NETTO = 0;
                                rps_poz.WARTOSC_VAT = 0;
                                rps_poz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.CENA_NETTO_B = 0;

                                if (czy_korekta == 1)
                                {
                                    rps_poz.WART_NETTO_BYLO = decimal.Parse(reader["WartoscZakupuNettoBylo"].ToString());
                                    rps_poz.WARTOSC_VAT_BYLO = 0;
                                }

                                break;
                            // Here the purchase price is placed in the sale fields. The net value
                            // is quantity times purchase price, for example 4 × 2.50 = 10.00, and
                            // VAT is 0.
                            case "Ceny zakupu w cenie sprzedaży":
                                rps_poz.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.WARTOSC_VAT = 0;
                                rps_poz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.CENA_NETTO_B = 0;

                                if (czy_korekta == 1)
                                {
                                    rps_poz.WART_NETTO_BYLO = decimal.Parse(reader["WartoscZakupuNettoBylo"].ToString());
                                    rps_poz.WARTOSC_VAT_BYLO = 0;
                                }

                                break;
                            // No-price mode zeroes every price and value, including the previous
                            // values of a correction.
                            case "Bez cen":
                                //bez cen (wg Jallelix-ID0001464)
                                rps_poz.CENA_NETTO = 0;
                                rps_poz.WART_NETTO = 0;
                                rps_poz.WARTOSC_VAT = 0;
                                rps_poz.CENA_ZAKUPU = 0;
                                rps_poz.CENA_NETTO_B = 0;

                                if (czy_korekta == 1)
                                {
                                    rps_poz.WART_NETTO_BYLO = 0;
                                    rps_poz.WARTOSC_VAT_BYLO = 0;
                                }

                                break;
                        }
                    }
                    else
                    {
                        // The same three modes as above, applied to items whose manufacturer is on
                        // the exception list.
                        switch (JallelixConf.Configuration.PriceRange2.ToString())
                        {
                            case "Ceny zakupu":
                                rps_poz.CENA_NETTO = 0;
                                rps_poz.WART_NETTO = 0;
                                rps_poz.WARTOSC_VAT = 0;
                                rps_poz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.CENA_NETTO_B = 0;

                                if (czy_korekta == 1)
                                {
                                    rps_poz.WART_NETTO_BYLO = decimal.Parse(reader["WartoscZakupuNettoBylo"].ToString());
                                    rps_poz.WARTOSC_VAT_BYLO = 0;
                                }

                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                rps_poz.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.WARTOSC_VAT = 0;
                                rps_poz.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                rps_poz.CENA_NETTO_B = 0;

                                if (czy_korekta == 1)
                                {
                                    rps_poz.WART_NETTO_BYLO = decimal.Parse(reader["WartoscZakupuNettoBylo"].ToString());
                                    rps_poz.WARTOSC_VAT_BYLO = 0;
                                }

                                break;
                            case "Bez cen":
                                //bez cen (wg Jallelix-ID0001464)
                                rps_poz.CENA_NETTO = 0;
                                rps_poz.WART_NETTO = 0;
                                rps_poz.WARTOSC_VAT = 0;
                                rps_poz.CENA_ZAKUPU = 0;
                                rps_poz.CENA_NETTO_B = 0;

                                if (czy_korekta == 1)
                                {
                                    rps_poz.WART_NETTO_BYLO = 0;
                                    rps_poz.WARTOSC_VAT_BYLO = 0;
                                }

                                break;
                        }

                    }



                    //---------

                    nowe_pozycje++;
                    // Net quantity adds the change per line. A correction from 8 to 5 adds 5 − 8 =
                    // −3. An ordinary line adds ILOSC minus whatever ILOSC_BYLO a new RPS_POZ
                    // holds, since this method does not set it for such lines.
                    nowe_ilosci = nowe_ilosci + (rps_poz.ILOSC - rps_poz.ILOSC_BYLO);

                    rps.Items.Add(rps_poz);

                }



                reader.Close();

                // Logged at Info level, while the row count below goes to Trace.
                string sumaRPS = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.szt.", nowe_faktury, nowe_pozycje, nowe_ilosci);
                JallelixLogger.Info(sumaRPS);


                // data.Count here is the number of documents, not the number of rows read.
                JallelixLogger.Trace("RPS - rows number: " + data.Count);


                // An existing "RPS" entry wins, and the documents just built are dropped.
                if (!exportedData.ContainsKey("RPS"))
                    exportedData.Add("RPS", data);
            }
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        #endregion

        /// <summary>
        /// Returns the PLATNIK_VAT flag of the customer. A non-numeric id or an unparsable result
        /// give 0, which the caller treats as not a VAT payer; a failed query throws.
        /// </summary>
        private decimal PlatnikVat(string ids)
        {
            long id_kontrahenta;
            if (!long.TryParse(ids, out id_kontrahenta))
                return 0;

            // The id has already been parsed to a long, so only that number is written into the
            // statement.
            string sqlStmt = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", id_kontrahenta);

            decimal id_platnika = 0;
            object platnik_vat = SqlHelper.Instance.GetScalar(sqlStmt);

            try
            {
                id_platnika = decimal.Parse(platnik_vat.ToString());
            }
            catch (Exception)
            {
                id_platnika = 0;
            }

            return id_platnika;
        }


        /// <summary>
        /// Converts ExceptionManufacturer to upper case, removes its spaces and splits it on
        /// commas, dropping empty parts. Example: "a b, ,c" becomes "AB,,C" and gives "AB" and "C".
        /// </summary>
        public string[] SprWyjatkuProducentow()
        {

            string wyjatki = JallelixConf.Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            string[] wyjatkowi_producenci = wyjatki.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);


            return wyjatkowi_producenci;
        }
    }
}
