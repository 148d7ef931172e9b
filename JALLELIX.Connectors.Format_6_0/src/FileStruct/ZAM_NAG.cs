/*
 * Header of a ZAM document. ZRODLO_CEL, ID_MAG, NR_ZAM, ID_PRAC, ID_KLT, TYP_ZAM and NAZWA_PRM are
 * marked required, and the other attributed strings are optional.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ZAM_NAG
    {
        [Field(Length = 50, Required = true)]
        public String ZRODLO_CEL;
        [Field(Length = 50, Required = true)]
        public String ID_MAG;
        [Field(Length = 50, Required = true)]
        public String NR_ZAM;
        [Field(Length = 50, Required = true)]
        public String ID_PRAC;
        [Field(Length = 100, Required = false)]
        public String NAZWISKO;
        [Field(Length = 100, Required = false)]
        public String IMIE;
        [Field(Length = 50, Required = true)]
        public String ID_KLT;
        [Field(Length = 100, Required = false)]
        public String NAZWA;
        [Field(Length = 100, Required = false)]
        public String MIASTO;
        [Field(Length = 100, Required = false)]
        public String ULICA;
        [Field(Length = 10, Required = false)]
        public String NR_LOK;
        [Field(Length = 30, Required = false)]
        public String NIP;
        [Field(Length = 30, Required = true)]
        public String TYP_ZAM;
        /// <summary>
        /// RABAT_ZAM, WSK_PRM and ID_PRM_JALLELIX have no Field attribute, so they carry no length,
        /// scale or required setting, and they start at zero.
        /// </summary>
        public Decimal RABAT_ZAM;
        [Field(Length = 500, Required = false)]
        public String UWAGI;
        public Int32 WSK_PRM;
        public Int32 ID_PRM_JALLELIX;
        [Field(Length = 100, Required = true)]
        public String NAZWA_PRM;

        /// <summary>
        /// Both dates lack an attribute and start at DateTime.MinValue until set.
        /// </summary>
        public DateTime DATA_ZAM = default(DateTime);
        public DateTime DATA_DOST = default(DateTime);
    }
}
