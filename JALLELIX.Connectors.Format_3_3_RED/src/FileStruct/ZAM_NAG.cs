/*
 * Declares a header record of twenty fields: seven required strings, eight optional strings, and
 * five fields with no Field attribute at all.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ZAM_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;

        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string NR_ZAM;

        [Field(Length = 50, Required = true)]
        public string ID_PRAC;

        [Field(Length = 100, Required = false)]
        public string NAZWISKO;

        [Field(Length = 100, Required = false)]
        public string IMIE;

        [Field(Length = 50, Required = true)]
        public string ID_KLT;

        [Field(Length = 100, Required = false)]
        public string NAZWA;

        [Field(Length = 100, Required = false)]
        public string MIASTO;

        [Field(Length = 100, Required = false)]
        public string ULICA;

        [Field(Length = 10, Required = false)]
        public string NR_LOK;

        [Field(Length = 30, Required = false)]
        public string NIP;

        /// <summary>
        /// TYP_ZAM is a required string of length 30.
        /// </summary>
        [Field(Length = 30, Required = true)]
        public string TYP_ZAM;
        
        /// <summary>
        /// DATA_ZAM, DATA_DOST, RABAT_ZAM, WSK_PRM and ID_PRM_JALLELIX carry no Field attribute, so
        /// they declare no length, precision or required flag.
        /// </summary>
        public DateTime DATA_ZAM;

        public DateTime DATA_DOST;

        public decimal RABAT_ZAM;

        /// <summary>
        /// UWAGI allows 500 characters, the longest declared length in these records.
        /// </summary>
        [Field(Length = 500, Required = false)]
        public string UWAGI;

        public int WSK_PRM;
        
        public int ID_PRM_JALLELIX;
        
        [Field(Length = 100, Required = true)]
        public string NAZWA_PRM;
    }
}
