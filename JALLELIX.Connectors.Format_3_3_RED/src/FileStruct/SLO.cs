/*
 * Declares a flat record of four required string fields with declared lengths 50, 30, 25 and 50.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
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
