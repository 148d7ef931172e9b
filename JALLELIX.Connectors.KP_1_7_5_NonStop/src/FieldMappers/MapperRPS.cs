/*
 * Builds the "RPS" export list from two queries produced by SqlQueryGenerator: one over trade
 * documents ("RPS") and one over warehouse documents ("RPS2"). Each query returns one row per
 * item. Consecutive rows with the same document id are grouped into one RPS, made of an RPS_NAG
 * header and a list of RPS_POZ items, so the rows of one document must come next to each other.
 * MapJallelixFields clears the shared _dataRPS list, runs MapDokH and then MapDokM, which both
 * append to it, and stores the list under "RPS". Both query generators receive _exportSettings, so
 * ExportSettings has to be assigned before mapping for it to reach them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom.Compiler;

using JALLELIX.Common;
using JALLELIX.Common.Types;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;

using System.Data.SqlClient;
using JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class MapperRPS : IFieldMapper
    {
        /// <summary>
        /// One list instance is reused across calls. It is cleared at the start of each mapping,
        /// and this same instance is the one stored in exportedData. A later call therefore also
        /// empties the list that an earlier caller received.
        /// </summary>
        List<object> _dataRPS = new List<object>();
        ExportSettingsType _exportSettings;

        /// <summary>
        /// Turns Configuration.ProductFieldIdent into a SQL column expression. "Nazwa kategorii"
        /// gives ka.Nazwa, and "Pole1" through "Pole10" give a.pole1 through a.pole10. Any other
        /// text passes through unchanged, and matching is case-sensitive, so "pole1" is returned as
        /// "pole1".
        /// </summary>
        private string _productFieldIdent
        {
            get
            {
                switch (Configuration.ProductFieldIdent)
                {
                    case "Nazwa kategorii":
                        return "ka.Nazwa";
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


        #region IFieldMapper Members

        /// <summary>
        /// Trade documents are appended first, then warehouse documents. If "RPS" already exists in
        /// exportedData, nothing is added, but _dataRPS has still been cleared and refilled.
        /// </summary>
        public void MapJallelixFields(ref Dictionary<string, List<object>> exportedData)
        {
           

            _dataRPS.Clear();

            MapDokH();
            MapDokM();

            if (!exportedData.ContainsKey("RPS")) exportedData.Add("RPS", _dataRPS);
        }

        /// <summary>
        /// Builds the column name read from each row when competition products are exported by
        /// prefixing "Artykul" to the configured ident. For example, ident "Pole3" gives
        /// "ArtykulPole3". When the option is on, the query must select that column, or the
        /// SqlDataReader indexer throws IndexOutOfRangeException.
        /// </summary>
        private string _competitionProductFieldIdent
        {
            get
            {
                return "Artykul" + Configuration.CompetitionProductsFieldIdent;
            }
        }

        /// <summary>
        /// Reads the trade-document query. A new header starts whenever IdDokumentuHandlowego
        /// differs from the previous row's value, and that header is appended to _dataRPS at once.
        /// Items from later rows are then added to an object that is already in the list. Every
        /// row, including the first row of a document, also becomes one item.
        /// </summary>
        private void MapDokH()
        {

            // Counters for the summary log line. In this pass only ilDok, ilPoz and ilSzt change,
            // so the other counters are logged at their initial 0.
            int ilDok = 0;
            int ilPoz = 0;
            int ilPozKon = 0;
            decimal ilSzt = 0;
            decimal wartDok = 0;
            decimal wartPoz = 0;
            decimal wartPozKor = 0;
            decimal wartPozMinusKor = 0;
            


                string queryString = new SqlQueryGenerator(_exportSettings, "RPS").Generate();


            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(queryString, connection);
                command.CommandTimeout = Configuration.ServerTimeout;

                connection.Open();
                SqlDataReader reader = command.ExecuteReader();
                // Starts empty so the first row opens a new document, unless that row's id is
                // empty as well.
                string idDokumentu = string.Empty;
                string idDokumentuOld = string.Empty;
                int isw = 0;
                int ip = 0;


                // Replaced for each new document. Items from the following rows go to whichever
                // RPS was opened last.
                RPS _RPS = new RPS();
                while (reader.Read())
                {
                    idDokumentu = reader["IdDokumentuHandlowego"].ToString();
                    if (idDokumentu != idDokumentuOld)
                    {

                        _RPS = new RPS();
                        _RPS.Header = new RPS_NAG();
                        _RPS.Items = new List<RPS_POZ>();

                        isw++;
                        ip = 1;

                        _RPS.Header.ID_KLT = reader["IdKontrahenta"].ToString();

                        // The comparison is exact: FV gives FK, FVk gives KFA, PR gives PA and PRk
                        // gives KPA. Any other signature, including "FV " with a trailing space,
                        // falls back to FK. PR and PRk also force ID_KLT to "1".
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "FV":
                                _RPS.Header.ID_TYP = "FK";
                                break;
                            case "FVk":
                                _RPS.Header.ID_TYP = "KFA";
                                break;
                            case "PR":
                                _RPS.Header.ID_TYP = "PA";
                                _RPS.Header.ID_KLT = "1";
                                break;
                            case "PRk":
                                _RPS.Header.ID_TYP = "KPA";
                                _RPS.Header.ID_KLT = "1";
                                break;
                            default:
                                _RPS.Header.ID_TYP = "FK";
                                break;
                        }

                        // For PR and PRk this looks up contractor 1. A result of 0, including the
                        // 0 returned on a failed lookup, sets ID_KLT to "1". For example,
                        // contractor "542" with PLATNIK_VAT 1 keeps "542".
                        string ids = _RPS.Header.ID_KLT;
                        if (PlatnikVat(ids) == 0) _RPS.Header.ID_KLT = "1";

                        _RPS.Header.ID_MAG = Configuration.StoreSymbol;
                        _RPS.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        // Dates go through ToString and back using the current culture. An empty
                        // (DBNull) column gives "", which makes Convert.ToDateTime throw
                        // FormatException and ends the pass.
                        _RPS.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                        _RPS.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());

                        // When the original and corrected ids are equal, which includes both being
                        // empty, NR_DOK_KR holds the original number only if DokumentKorekty is
                        // "1" and is empty otherwise. When the ids differ, it always holds the
                        // original number. For example, ids 10 and 10 with DokumentKorekty 0 give
                        // "", while ids 10 and 12 give NumerDokumentuOryginalnego.
                        if (reader["IdDokumentuOryginalnego"].ToString() == reader["IdDokumentuKorygowanego"].ToString())
                        {
                            if (reader["DokumentKorekty"].ToString() == "1")
                                _RPS.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                            else
                                _RPS.Header.NR_DOK_KR = "";
                        }
                        else
                        {
                            _RPS.Header.NR_DOK_KR = reader["NumerDokumentuOryginalnego"].ToString();
                        }

                        // Documents that are not corrections get the fixed date 1900-01-01 in
                        // place of an original issue date.
                        if (reader["DokumentKorekty"].ToString() == "1")
                            _RPS.Header.DATA_DOK_KR = Convert.ToDateTime(reader["DataWystawieniaDokumentuOryginalnego"].ToString());
                        else _RPS.Header.DATA_DOK_KR = Convert.ToDateTime("1900-01-01 00:00:00.000");


                        ilDok++;

                        // The header is added before its items exist. Items are appended to it on
                        // this row and the following rows.
                        _dataRPS.Add(_RPS);
                    }
                    idDokumentuOld = idDokumentu;

                 
                    // Parsed with int.Parse, so every row must hold an integer here. The value 1
                    // selects the correction handling below.
                    int czyPozycjaKorekty = int.Parse(reader["CzyPozycjaKorekty"].ToString());

                    /* ITEMS */
                    bool pch = false;
                    if (Configuration.CanExportCompetitionProducts) pch = reader[this._competitionProductFieldIdent].ToString() != string.Empty;

                    RPS_POZ _RPS_POZ = new RPS_POZ();
                    _RPS_POZ.LP_ASO = int.Parse(reader["IdPozycji"].ToString());
                    _RPS_POZ.ID_ASO = reader["IdArtykulu"].ToString();
                    _RPS_POZ.ID_JED = reader["IdJednostki"].ToString();
                    _RPS_POZ.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    // An empty producer falls back to Configuration.DefaultManufacturer. The
                    // result is used only to choose between PriceRange2 and PriceRange below.
                    string idProd = (reader["Producent"].ToString() == string.Empty) ? Configuration.DefaultManufacturer : reader["Producent"].ToString();
                    _RPS_POZ.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    _RPS_POZ.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    _RPS_POZ.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());


                    _RPS_POZ.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                    _RPS_POZ.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());

                    string sygnatura = reader["SygnaturaDokumentu"].ToString();
                    // Only correction items of FVk or PRk take the original position number and
                    // the _BYLO values. All other items leave the _BYLO fields unassigned here.
                    if (czyPozycjaKorekty == 1 && (sygnatura == "FVk" || sygnatura == "PRk"))
                    {
                        _RPS_POZ.LP_ASO = int.Parse(reader["IdPozycjiOryginalnej"].ToString());
                        _RPS_POZ.ILOSC_BYLO = decimal.Parse(reader["IloscBylo"].ToString());
                        _RPS_POZ.WART_NETTO_BYLO = decimal.Parse(reader["WartoscNettoPozycjiBylo"].ToString());
                        _RPS_POZ.WARTOSC_VAT_BYLO = decimal.Parse(reader["WartoscVATPozycjiBylo"].ToString());
                    }

                    // The exception manufacturer uses PriceRange2 and every other manufacturer
                    // uses PriceRange. Both names are compared upper-cased.
                    if (Configuration.ExceptionManufacturer.ToUpper() == idProd.ToUpper())
                    {

                    // The setting is compared by its text. "Ceny zakupu" keeps only CENA_ZAKUPU.
                    // "Ceny zakupu w cenie sprzedaży" copies the purchase price into CENA_NETTO
                    // and sets WART_NETTO to Ilosc times CenaZakupuNetto; for example, 3 and 2.50
                    // give 7.50. "Bez cen" zeroes every price. In these three cases, items with
                    // CzyPozycjaKorekty 1 also get WART_NETTO_BYLO and WARTOSC_VAT_BYLO zeroed.
                    // Any other setting keeps the values read above.
                    switch (Configuration.PriceRange2.ToString())
                    {
                        case "Ceny zakupu":
                                _RPS_POZ.CENA_NETTO = 0;
                                _RPS_POZ.WART_NETTO = 0;
                                _RPS_POZ.WARTOSC_VAT = 0;
                                _RPS_POZ.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.CENA_NETTO_B = 0;

                                if (czyPozycjaKorekty == 1)
                                {
                                    _RPS_POZ.WART_NETTO_BYLO = 0;
                                    _RPS_POZ.WARTOSC_VAT_BYLO = 0;
                                }
                         break;
                        case "Ceny zakupu w cenie sprzedaży":
                                _RPS_POZ.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.WARTOSC_VAT = 0;
                                _RPS_POZ.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.CENA_NETTO_B = 0;


                                if (czyPozycjaKorekty == 1)
                                {
                                    _RPS_POZ.WART_NETTO_BYLO = 0;
                                    _RPS_POZ.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        case "Bez cen":
                                _RPS_POZ.CENA_NETTO = 0;
                                _RPS_POZ.WART_NETTO = 0;
                                _RPS_POZ.WARTOSC_VAT = 0;
                                _RPS_POZ.CENA_ZAKUPU = 0;
                                _RPS_POZ.CENA_NETTO_B = 0;

                                if (czyPozycjaKorekty == 1)
                                {
                                    _RPS_POZ.WART_NETTO_BYLO = 0;
                                    _RPS_POZ.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                        default:
                                break;
                    }
                    }
                    else
                    {
                        // Runs the same three cases as the PriceRange2 branch, driven by
                        // Configuration.PriceRange, for every manufacturer other than the
                        // exception one.
                        switch (Configuration.PriceRange.ToString())
                        {
                            case "Ceny zakupu":
                                _RPS_POZ.CENA_NETTO = 0;
                                _RPS_POZ.WART_NETTO = 0;
                                _RPS_POZ.WARTOSC_VAT = 0;
                                _RPS_POZ.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.CENA_NETTO_B = 0;

                                if (czyPozycjaKorekty == 1)
                                {
                                    _RPS_POZ.WART_NETTO_BYLO = 0;
                                    _RPS_POZ.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Ceny zakupu w cenie sprzedaży":
                                _RPS_POZ.CENA_NETTO = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.WART_NETTO = decimal.Parse(reader["Ilosc"].ToString()) * decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.WARTOSC_VAT = 0;
                                _RPS_POZ.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                                _RPS_POZ.CENA_NETTO_B = 0;


                                if (czyPozycjaKorekty == 1)
                                {
                                    _RPS_POZ.WART_NETTO_BYLO = 0;
                                    _RPS_POZ.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            case "Bez cen":
                                _RPS_POZ.CENA_NETTO = 0;
                                _RPS_POZ.WART_NETTO = 0;
                                _RPS_POZ.WARTOSC_VAT = 0;
                                _RPS_POZ.CENA_ZAKUPU = 0;
                                _RPS_POZ.CENA_NETTO_B = 0;

                                if (czyPozycjaKorekty == 1)
                                {
                                    _RPS_POZ.WART_NETTO_BYLO = 0;
                                    _RPS_POZ.WARTOSC_VAT_BYLO = 0;
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    ilPoz++;
                    // Adds the quantity change rather than the raw quantity. For example, ILOSC 3
                    // with ILOSC_BYLO 5 adds -2.
                    ilSzt = ilSzt + (_RPS_POZ.ILOSC - _RPS_POZ.ILOSC_BYLO);

                    _RPS.Items.Add(_RPS_POZ);

                    ip++;
                } reader.Close();
                wartPozMinusKor = wartPozMinusKor + (wartPoz - wartPozKor);

                // Logged at Info level once per pass. MapDokM writes a line in the same format, so
                // each mapping logs two "Suma RPS" lines.
                string summary = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.poz.kon., {3}-il.szt., {4}-wart.dok., {5}-wart.poz., {6}-wart.poz.kor., {7}-wart.poz.-kor.", ilDok, ilPoz, ilPozKon, ilSzt, wartDok, wartPoz, wartPozKor, wartPozMinusKor);
                JallelixLogger.Info(summary);

            }
        }

        /// <summary>
        /// Groups the "RPS2" warehouse-document query in the same way as MapDokH, keyed by
        /// IdDokumentuMagazynowego. There is no VAT-payer lookup and no price-range rewriting, so
        /// item values are exported as read.
        /// </summary>
        private void MapDokM()
        {

            int ilDok = 0;
            int ilPoz = 0;
            int ilPozKon = 0;
            decimal ilSzt = 0;
            decimal wartDok = 0;
            decimal wartPoz = 0;
            decimal wartPozKor = 0;
            decimal wartPozMinusKor = 0;

            string queryString = new SqlQueryGenerator(_exportSettings, "RPS2").Generate();

            using (SqlConnection connection = new SqlConnection(Configuration.ConnectionString))
            {
                SqlCommand command = new SqlCommand(queryString, connection);
                command.CommandTimeout = Configuration.ServerTimeout;

                connection.Open();
                SqlDataReader reader = command.ExecuteReader();
                string idDokumentu = string.Empty;
                string idDokumentuOld = string.Empty;
                int isw = 0;
                int ip = 0;


                RPS _RPS = new RPS();
                while (reader.Read())
                {
                    idDokumentu = reader["IdDokumentuMagazynowego"].ToString();
                    if (idDokumentuOld != idDokumentu)
                    {
                        _RPS = new RPS();
                        _RPS.Header = new RPS_NAG();
                        _RPS.Items = new List<RPS_POZ>();

                        isw++;
                        ip = 0;

                        // MW and MP map to MS and KMS, with or without one trailing space. Any
                        // other signature becomes MM.
                        switch (reader["SygnaturaDokumentu"].ToString())
                        {
                            case "MW":
                                _RPS.Header.ID_TYP = "MS";
                                break;
                            case "MP":
                                _RPS.Header.ID_TYP = "KMS";
                                break;
                            case "MW ":
                                _RPS.Header.ID_TYP = "MS";
                                break;
                            case "MP ":
                                _RPS.Header.ID_TYP = "KMS";
                                break;
                            default:
                                _RPS.Header.ID_TYP = "MM";
                                break;
                        }

                        _RPS.Header.ID_MAG = Configuration.StoreSymbol;
                        _RPS.Header.NR_DOKUMENTU = reader["NumerDokumentu"].ToString();
                        _RPS.Header.DATA_WYST = Convert.ToDateTime(reader["DataWystawienia"].ToString());
                        _RPS.Header.DATA_SPRZ = Convert.ToDateTime(reader["DataSprzedazy"].ToString());

                        // The target warehouse id offset by 1000000 becomes the client id; for
                        // example, warehouse 3 gives "1000003". int.Parse throws on an empty or
                        // non-integer value.
                        _RPS.Header.ID_KLT = (int.Parse(reader["IdMagazynuDocelowego"].ToString()) + 1000000).ToString(); 

                        _RPS.Header.NR_DOK_KR = reader["NumerDokumentuKorygowanego"].ToString();

                        ilDok++;

                        _dataRPS.Add(_RPS);
                    }
                    idDokumentuOld = idDokumentu;

                    ip++;

                    /* ITEMS */

                    RPS_POZ _RPS_POZ = new RPS_POZ();
                    _RPS_POZ.LP_ASO = int.Parse(reader["IdPozycji"].ToString());
                    _RPS_POZ.ID_ASO = reader["IdArtykulu"].ToString();
                    _RPS_POZ.ID_JED = reader["IdJednostki"].ToString();
                    _RPS_POZ.ILOSC = decimal.Parse(reader["Ilosc"].ToString());
                    _RPS_POZ.CENA_NETTO = decimal.Parse(reader["CenaNettoPoRabacie"].ToString());
                    _RPS_POZ.WART_NETTO = decimal.Parse(reader["WartoscNettoPozycji"].ToString());
                    _RPS_POZ.WARTOSC_VAT = decimal.Parse(reader["WartoscVATPozycji"].ToString());


                    _RPS_POZ.CENA_ZAKUPU = decimal.Parse(reader["CenaZakupuNetto"].ToString());
                    _RPS_POZ.CENA_NETTO_B = decimal.Parse(reader["CenaNettoBezRabatu"].ToString());

                    bool pch = false;
                    if (Configuration.CanExportCompetitionProducts) pch = reader[this._competitionProductFieldIdent].ToString() != string.Empty;

                    // Unlike MapDokH, this pass sums WART_NETTO into wartPoz and counts ILOSC
                    // without subtracting any earlier quantity.
                    wartPoz = wartPoz + _RPS_POZ.WART_NETTO;
                    ilPoz++;
                    ilSzt = ilSzt + _RPS_POZ.ILOSC;

                    _RPS.Items.Add(_RPS_POZ);



                } reader.Close();
                wartPozMinusKor = wartPozMinusKor + (wartPoz - wartPozKor);

                string summary = string.Format("Suma RPS: {0}-il.dok., {1}-il.poz., {2}-il.poz.kon., {3}-il.szt., {4}-wart.dok., {5}-wart.poz., {6}-wart.poz.kor., {7}-wart.poz.-kor.", ilDok, ilPoz, ilPozKon, ilSzt, wartDok, wartPoz, wartPozKor, wartPozMinusKor);
                JallelixLogger.Info(summary);
           
            }
           

        }

       
        /// <summary>
        /// Reads PLATNIK_VAT for one contractor. A non-numeric id returns 0 without querying, and
        /// any exception while fetching or parsing also returns 0. MapDokH treats either case the
        /// same as a stored 0.
        /// </summary>
        private decimal PlatnikVat(string ids)
        {
            long idKontrahenta;
            if (!long.TryParse(ids, out idKontrahenta)) return 0;

            string q = string.Format("select PLATNIK_VAT from KONTRAHENT where ID_KONTRAHENTA = {0}", idKontrahenta);
            decimal platnikVat = 0;
            try
            {
                platnikVat = Decimal.Parse(SqlHelper.Instance.GetScalar(q).ToString());
            }
            catch (Exception) { platnikVat = 0; }

            return platnikVat;
        }

        public ExportSettingsType ExportSettings
        {
            set { _exportSettings = value; }
        }

        #endregion
    }
}
