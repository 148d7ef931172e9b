/*
 * Flat SLO record of four required text fields. NAZWA_POLA allows 30 characters and IDENTYFIKATOR
 * 25.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class SLO
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 30, Required = true)]
        public string NAZWA_POLA;
        [Field(Length = 25, Required = true)]
        public string IDENTYFIKATOR;
        [Field(Length = 50, Required = true)]
        public string NAZWA;
    }
}
