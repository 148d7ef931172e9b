/*
 * Flat MAG record. Only FAX and EMAIL are optional, and every other field is required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class MAG
    {
        /// <summary>
        /// ID_MAG allows 30 characters here, while most other records allow 50.
        /// </summary>
        [Field(Length = 30, Required = true)]
        public string ID_MAG;
        [Field(Length = 30, Required = true)]
        public string ID_DYST;
        [Field(Length = 50, Required = true)]
        public string KODOWANIE;
        [Field(Length = 20, Required = true)]
        public string NIP;
        [Field(Length = 100, Required = true)]
        public string NAZWA;
        [Field(Length = 50, Required = true)]
        public string SKROT;
        [Field(Length = 50, Required = true)]
        public string MIASTO;
        /// <summary>
        /// KOD is capped at five characters, where KLT allows ten.
        /// </summary>
        [Field(Length = 5, Required = true)]
        public string KOD;
        [Field(Length = 50, Required = true)]
        public string ULICA;
        [Field(Length = 20, Required = true)]
        public string NR_LOK;
        [Field(Length = 20, Required = true)]
        public string TEL;
        [Field(Length = 20, Required = false)]
        public string FAX;
        [Field(Length = 50, Required = false)]
        public string EMAIL;
    }
}
