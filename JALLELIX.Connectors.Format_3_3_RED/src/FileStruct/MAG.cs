/*
 * Declares a flat record of thirteen string fields with declared lengths; FAX and EMAIL are the
 * only optional fields, and the rest are marked required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class MAG
    {
        /// <summary>
        /// ID_MAG declares length 30 here, while PRA declares 20 and most other records in this
        /// namespace declare 50.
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
        /// KOD allows 5 characters here, against 10 in KLT.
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
