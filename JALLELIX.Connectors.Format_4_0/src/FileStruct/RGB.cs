/*
 * Flat RGB record built by MapperRGB. RABAT uses precision 5 and scale 2, and the group IDs it
 * holds already carry their "A" or "K" prefix.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class RGB
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string ID_PRZYPIS;
        [Field(Length = 50, Required = true)]
        public string ID_GRUPA_ASO;
        [Field(Length = 50, Required = true)]
        public string ID_GRUPA_KLT;
        [Field(Prec = 5, Scale = 2, Required = true)]
        public decimal RABAT;
        [Field(Required = true)]
        public int WSK_USUN;
    }
}
