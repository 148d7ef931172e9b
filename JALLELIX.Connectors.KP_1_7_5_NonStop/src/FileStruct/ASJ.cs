using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    /// <summary>
    /// One unit conversion row of the ASJ file, linking a product and a unit to a multiplier.
    /// </summary>
    public class ASJ
    {
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        /// <summary>
        /// Symbol asortymentu musi być unikalny zarówno  w obrębie  danych od  Dystrybutora,  ale  jednocześnie  nie  może  kolidować z identyfikatorami ewentualnie posiadanych własnych towarów. 
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_ASO;
        /// <summary>
        /// Symbol jednostki miary
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_JED;
        [FieldAttribute(Length = 14, Required = true)]
        public string EAN;
        /// <summary>
        /// Five decimal places, unlike the two used for prices, so fractional conversions keep
        /// their precision.
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 5, Required = true)]
        public decimal MNOZNIK;
    }
}
