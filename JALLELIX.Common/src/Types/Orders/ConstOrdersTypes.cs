namespace JALLELIX.Common.Types.Orders
{
    /// <summary>
    /// Typy zamówienia
    /// </summary>
    public enum TypZamowieniaType
    {
        /// <summary>
        /// Do dostawcy
        /// </summary>
        DoDostawcy = 0,
        /// <summary>
        /// Od odbiorcy
        /// </summary>
        OdOdbiorcy = 1
    }

    /// <summary>
    /// Sposób obliczania ceny zamówienia
    /// </summary>
    public enum ObliczanieType
    {
        /// <summary>
        /// Oblicza od netto
        /// </summary>
        OdNetto = 0,
        /// <summary>
        /// Oblicza od brutto
        /// </summary>
        OdBrutto = 1
    }

    /// <summary>
    /// Tryb rejestracji
    /// </summary>
    public enum TrybRejestracjiType
    {
        /// <summary>
        /// Rejestr główny
        /// </summary>
        RejestrGlowny = 0,
        /// <summary>
        /// Bufor
        /// </summary>
        Bufor = 1
    }

    /// <summary>
    /// Typ cen zamówienia
    /// </summary>
    public enum TypCenZamowienia
    {
        /// <summary>
        /// Zamówienie waloryzowane wg cen
        /// </summary>
        ZW = 0,
        /// <summary>
        /// Zamówienie wg cen
        /// </summary>
        ZG = 1
    }
}
