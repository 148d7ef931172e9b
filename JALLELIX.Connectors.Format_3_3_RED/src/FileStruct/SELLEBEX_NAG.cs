/*
 * Declares a header whose five fields are all set by MapperSELLEBEX; only ZRODLO_CEL, ID_MAG and
 * NR_ZAM are required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SELLEBEX_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;

        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string NR_ZAM;

        /// <summary>
        /// The mapper writes 0 into this int.
        /// </summary>
        [Field(Required = false)]
        public int ID_STATUS;

        [Field(Length = 100, Required = false)]
        public string STATUS_OPIS;
    }
}
