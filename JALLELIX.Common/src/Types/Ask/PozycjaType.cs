/*
 * Holds one ASK position as six string auto-properties with no defaults, so each one starts null
 * until it is set.
 */
namespace JALLELIX.Common.Types.Ask
{
    public class PozycjaType
    {
        #region Public Fields

        public string SymbolMagazynu { get; set; }

        public string Id_Aso { get; set; }

        public string Id_Kat_Aso { get; set; }

        public string Zrodlo_Cel { get; set; }

        public string Nazwa { get; set; }

        public string Id_Ask { get; set; }

        #endregion
    }
}
