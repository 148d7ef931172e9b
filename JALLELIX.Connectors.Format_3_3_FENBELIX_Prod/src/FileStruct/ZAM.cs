/*
 * Declares the ZAM order document as a ZAM_NAG header and a list of ZAM_POZ items, both created
 * with the instance. Header text fields carry Field lengths and required flags. The numeric and
 * date header fields, and every item field, have no Field attribute.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class ZAM
    {
        public ZAM_NAG Header = new ZAM_NAG();
        public List<ZAM_POZ> Items = new List<ZAM_POZ>();
    }

    public class ZAM_NAG
    {
        [Field(Length = 50, Required = true)] public string ZRODLO_CEL;
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string NR_ZAM;
        [Field(Length = 50, Required = true)] public string ID_PRAC;
        [Field(Length = 100, Required = false)] public string NAZWISKO;
        [Field(Length = 100, Required = false)] public string IMIE;
        [Field(Length = 50, Required = true)] public string ID_KLT;
        [Field(Length = 100, Required = false)] public string NAZWA;
        [Field(Length = 100, Required = false)] public string MIASTO;
        [Field(Length = 100, Required = false)] public string ULICA;
        [Field(Length = 10, Required = false)] public string NR_LOK;
        [Field(Length = 30, Required = false)] public string NIP;
        /// <summary>
        /// ZRODLO_CEL, ID_MAG, NR_ZAM, ID_PRAC, ID_KLT, TYP_ZAM and NAZWA_PRM are the required
        /// header texts, and the other header texts are optional.
        /// </summary>
        [Field(Length = 30, Required = true)] public string TYP_ZAM;
        public decimal RABAT_ZAM;
        [Field(Length = 500, Required = false)] public string UWAGI;
        public int WSK_PRM;
        public int ID_PRM_JALLELIX;
        [Field(Length = 100, Required = true)] public string NAZWA_PRM;
        /// <summary>
        /// DATA_ZAM and DATA_DOST start at DateTime.MinValue.
        /// </summary>
        public DateTime DATA_ZAM = DateTime.MinValue;
        public DateTime DATA_DOST = DateTime.MinValue;
    }

    public class ZAM_POZ
    {
        public int NR_POZ;
        public string ID_ASO;
        public string EAN;
        public string NAZWA;
        /// <summary>
        /// Items keep two quantities, ILOSC_SZT and ILOSC, side by side.
        /// </summary>
        public decimal ILOSC_SZT;
        public decimal ILOSC;
        public string ID_JED;
        public decimal RABAT;
    }
}
