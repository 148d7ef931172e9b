/*
 * Declares a flat record of twelve fields, every one marked required; the strings declare lengths
 * from 2 for ID_KRAJ up to 100, and ST_MOB is an int with no length.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class KLT
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string ID_KLT;

        [Field(Length = 50, Required = true)]
        public string ID_PLT;

        [Field(Length = 100, Required = true)]
        public string NAZWA;

        [Field(Length = 100, Required = true)]
        public string SKROT;

        [Field(Length = 2, Required = true)]
        public string ID_KRAJ;

        [Field(Length = 100, Required = true)]
        public string MIASTO;

        [Field(Length = 10, Required = true)]
        public string KOD;

        [Field(Length = 100, Required = true)]
        public string ULICA;

        [Field(Length = 10, Required = true)]
        public string NR_LOK;

        /// <summary>
        /// NIP allows 15 characters here, against 20 in MAG and 30 in ZAM_NAG.
        /// </summary>
        [Field(Length = 15, Required = true)]
        public string NIP;

        [Field(Required = true)]
        public int ST_MOB;
    }
}
