/*
 * Declares a flat record of five required fields: four strings of lengths 50, 50, 50 and 30, and
 * MNOZNIK at precision 19, scale 8.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ASL
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string ID_ASO;

        [Field(Length = 50, Required = true)]
        public string ID_JED;

        [Field(Length = 30, Required = true)]
        public string EAN;

        [Field(Prec = 19, Scale = 8, Required = true)]
        public decimal MNOZNIK;
    }
}
