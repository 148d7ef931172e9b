/*
 * Flat ASL record whose five fields are all marked required. The strings carry lengths, and
 * MNOZNIK carries a decimal precision of 19 and scale of 8.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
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
