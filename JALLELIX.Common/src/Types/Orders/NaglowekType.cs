/*
 * Order header. Dates, order type, registration mode, calculation base and two flags are typed
 * properties over public raw fields. Dates are stored as Clarion day numbers through ClarionEx,
 * and the rest as codes. Each getter decodes its raw field, so writing the field directly changes
 * what the property returns.
 */
namespace JALLELIX.Common.Types.Orders
{
    using JALLELIX.Common.Helpers;
    using System;

    public class NaglowekType
    {
        public long IdFirmy { get; set; }
        public long IdKontrahenta { get; set; }
        public long IdMagazynu { get; set; }
        public int IdPracownika { get; set; }
        public int IdUzytkownika { get; set; }
        public int FlagaStanu { get; set; }
        public string Numer { get; set; }
        public string NumFormat { get; set; }
        public int NumOkresNumeracjiSql { get; set; }
        public int NumAutoSql { get; set; }
        public int NumNiezaleznySql { get; set; }
        public int Autonumer { get; set; }
        public int PriorytetSql { get; set; }
        public string SymbolWaluty { get; set; }
        public string Uwagi { get; set; }
        public string InformacjeDodatkowe { get; set; }

        public string NumerKlienta { get; set; }

        public decimal PrzelicznikWal { get; set; }

        public DateTime Data
        {
            // The setter keeps only the date part and stores its OLE Automation day number plus
            // 36161. The getter reverses this, so a round trip drops the time of day. An untouched
            // field of 0 reads back as a date long before 1900.
            get { return ClarionEx.ConvertClarionDate(DataClarion); }
            set { DataClarion = ClarionEx.ConvertDateToClarion(value); }
        }

        /// <summary>
        /// This is a public field rather than a property, so reflection over public fields, as the
        /// serializers use, sees this raw number and not Data.
        /// </summary>
        public long DataClarion;

        public DateTime DataRealizacji
        {
            get { return ClarionEx.ConvertClarionDate(DataRealizacjiClarion); }
            set { DataRealizacjiClarion = ClarionEx.ConvertDateToClarion(value); }
        }

        public long DataRealizacjiClarion;

        public DateTime DataKursuWal
        {
            get { return ClarionEx.ConvertClarionDate(DataKursuWalClarion); }
            set { DataKursuWalClarion = ClarionEx.ConvertDateToClarion(value); }
        }

        public long DataKursuWalClarion;

        public TypZamowieniaType TypZamowienia
        {
            // Only 1 reads as OdOdbiorcy; any other number, including 0, reads as DoDostawcy. The
            // setter writes 1 or 2.
            get { return TypZamowieniaSql == 1 ? TypZamowieniaType.OdOdbiorcy : TypZamowieniaType.DoDostawcy; }
            set { TypZamowieniaSql = value == TypZamowieniaType.OdOdbiorcy ? 1 : 2; }
        }

        public int TypZamowieniaSql;

        public TrybRejestracjiType TrybRejestracji
        {
            // Only 10 reads as Bufor. The setter writes 0 for RejestrGlowny and 10 for every other
            // value.
            get { return TrybRejestracjiSql == 10 ? TrybRejestracjiType.Bufor : TrybRejestracjiType.RejestrGlowny; }
            set { TrybRejestracjiSql = value == TrybRejestracjiType.RejestrGlowny ? 0 : 10; }
        }

        public int TrybRejestracjiSql;

        public ObliczanieType ObliczanieOd
        {
            // Only the exact text "Netto" reads as OdNetto; null or any other text reads as
            // OdBrutto.
            get { return ObliczanieOdSql == "Netto" ? ObliczanieType.OdNetto : ObliczanieType.OdBrutto; }
            set { ObliczanieOdSql = value == ObliczanieType.OdNetto ? "Netto" : "Brutto"; }
        }

        public string ObliczanieOdSql;

        public decimal Zaliczka { get; set; }

        public bool AutoRezerwacja
        {
            // Only 1 reads as true, and the same holds for DokumentWalutowy below.
            get { return AutoRezerwacjaSql == 1 ? true : false; }
            set { AutoRezerwacjaSql = value ? 1 : 0; }
        }

        public int AutoRezerwacjaSql;

        public bool DokumentWalutowy
        {
            get { return DokumentWalutowySql == 1 ? true : false; }
            set { DokumentWalutowySql = value ? 1 : 0; }
        }

        public int DokumentWalutowySql;

        public decimal NarzutLubRabat { get; set; }

        public int ZnakRabatu
        {
            // Computed on each read as 0 for zero or positive NarzutLubRabat and 1 for negative,
            // so -3 gives 1.
            get { return NarzutLubRabat >= 0M ? 0 : 1; }
        }

        /// <summary>
        /// Setting defaults through the properties stores 10, 1, "Netto" and 0 in the raw fields.
        /// The three Clarion date fields stay 0, and DokumentWalutowy stays false.
        /// </summary>
        public NaglowekType()
        {
            NumerKlienta = "";
            Zaliczka = 0M;
            Uwagi = "";
            SymbolWaluty = "";
            Numer = "<auto>";
            PriorytetSql = 2;

            TrybRejestracji = TrybRejestracjiType.Bufor;
            TypZamowienia = TypZamowieniaType.OdOdbiorcy;
            ObliczanieOd = ObliczanieType.OdNetto;
            AutoRezerwacja = false;
            FlagaStanu = 1;
            NumAutoSql = 1;
            IdPracownika = 1;
            NumNiezaleznySql = 1;
            Autonumer = 2;
            PrzelicznikWal = 1M;
        }
    }
}
