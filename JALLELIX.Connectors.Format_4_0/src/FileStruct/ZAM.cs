/*
 * Defines the ZAM document shape: ZAM holds a ZAM_NAG header and a list of ZAM_POZ items, both
 * created at construction. Only some header fields carry Field attributes, and the item class
 * carries none.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class ZAM
    {
        public ZAM_NAG Header = new ZAM_NAG();
        public List<ZAM_POZ> Items = new List<ZAM_POZ>();
    }

    public class ZAM_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string NR_ZAM;
        /// <summary>
        /// DATA_ZAM and DATA_DOST have no Field attribute and read DateTime.MinValue until set.
        /// </summary>
        public DateTime DATA_ZAM;
        public DateTime DATA_DOST;
        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_BRUTTO;
        /// <summary>
        /// ID_PRAC, NAZWISKO and IMIE are optional.
        /// </summary>
        [Field(Length = 50, Required = false)]
        public string ID_PRAC;
        [Field(Length = 100, Required = false)]
        public string NAZWISKO;
        [Field(Length = 100, Required = false)]
        public string IMIE;
        /// <summary>
        /// ID_KLT is required, while the details after it, NAZWA through NIP, are all optional.
        /// </summary>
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
        /// TYP_ZAM is required and allows up to 30 characters.
        /// </summary>
        [Field(Length = 30, Required = true)]
        public string TYP_ZAM;
        /// <summary>
        /// DOST_MIN, PLAT_TERMIN, RABAT_ZAM, WSK_PRM and ID_PRM_JALLELIX have no Field attribute
        /// and read 0 when unset.
        /// </summary>
        public int DOST_MIN;
        public int PLAT_TERMIN;
        [Field(Length = 50, Required = false)]
        public string PLAT_METOD;
        public decimal RABAT_ZAM;
        /// <summary>
        /// UWAGI is optional and, at up to 500 characters, is the longest text field here.
        /// </summary>
        [Field(Length = 500, Required = false)]
        public string UWAGI;
        public int WSK_PRM;
        public int ID_PRM_JALLELIX;
        /// <summary>
        /// NAZWA_PRM is required, although the two fields before it have no attribute.
        /// </summary>
        [Field(Length = 100, Required = true)]
        public string NAZWA_PRM;
    }

    /// <summary>
    /// No item field carries a Field attribute. Numbers read 0 and strings null until set.
    /// </summary>
    public class ZAM_POZ
    {
        public int NR_POZ;
        public string ID_ASO;
        public string EAN;
        public string NAZWA;
        public decimal ILOSC;
        public string ID_JED;
        public decimal CENA_NETTO;
        public decimal CENA_BRUTTO;
        public decimal RABAT;
    }
}
