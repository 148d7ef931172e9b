/*
 * Flat GRK record filled row by row by MapperGRK. It has five text fields with lengths and the
 * integer WSK_USUN, all marked required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class GRK
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string ID_GRUPA;
        [Field(Length = 100, Required = true)]
        public string NAZWA_GRUPA;
        [Field(Length = 50, Required = true)]
        public string WSK_ASO_KLT;
        [Field(Length = 50, Required = true)]
        public string ID_ASO_KLT;
        [Field(Required = true)]
        public int WSK_USUN;
    }
}
