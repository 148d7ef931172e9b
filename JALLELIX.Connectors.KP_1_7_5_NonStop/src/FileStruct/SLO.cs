using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    /// <summary>
    /// Dictionary entry that gives a display name to an identifier used in one field of one
    /// warehouse.
    /// </summary>
    public class SLO
    {
        /// <summary>
        /// Identyfikator Magazynu do którego przypisane są dane słowniki
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string ID_MAG;
        /// <summary>
        /// Identyfikator pola dla którego przypisane zostaną dane słowniki
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string NAZWA_POLA;
        /// <summary>
        /// Identyfikator wartości
        /// </summary>
        [FieldAttribute(Length = 25, Required = true)]
        public string IDENTYFIKATOR;
        /// <summary>
        /// Nazwa wyświetlana wraz z identyfikatorem. Nie może dublować się w obrębie pola (w rozumieniu asortymentu, klienta...) i magazynu.
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string NAZWA;
    }
}
