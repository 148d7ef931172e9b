/*
 * One order line: article id and name, net and gross prices in base and foreign currency,
 * conversion factor, unit, VAT code, quantities, markup or discount, and description.
 */
namespace JALLELIX.Common.Types.Orders
{
    public class PozycjaType
    {
        #region Public Fields

        public long IdArtykulu { get; set; }

        public string NazwaArtykulu { get; set; }

        public decimal CenaNetto { get; set; }

        public decimal CenaBrutto { get; set; }

        public decimal CenaNettoWaluta { get; set; }

        public decimal CenaBruttoWaluta { get; set; }

        public decimal Przelicznik { get; set; }

        public string Jednostka { get; set; }

        public string IdJednostki { get; set; }

        public string KodVat { get; set; }

        public decimal Ilosc { get; set; }

        public decimal IloscDoRezerwacji { get; set; }

        public decimal NarzutLubRabat { get; set; }

        /// <summary>
        /// Computed on each read as 0 for zero or positive NarzutLubRabat and 1 for negative, so
        /// -2.5 gives 1.
        /// </summary>
        public int ZnakNarzutu
        {
            get { return NarzutLubRabat >= 0M ? 0 : 1; }
        }

        public string Opis { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are VAT code "23", an empty description, factor 1 and nothing to reserve.
        /// Prices and Ilosc stay 0, and the names stay null.
        /// </summary>
        public PozycjaType()
        {
            KodVat = "23";
            Opis = "";
            Przelicznik = 1M;
            IloscDoRezerwacji = 0M;
        }

        #endregion
    }
}
