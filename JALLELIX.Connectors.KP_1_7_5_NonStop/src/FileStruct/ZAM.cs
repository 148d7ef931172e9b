/*
 * Order document types, where ZAM pairs one ZAM_NAG header with a list of ZAM_POZ lines. The
 * header's text fields carry FieldAttribute limits. The header's dates, counts, flags and discount
 * carry none, and neither does any field of ZAM_POZ. Header and Items are both created with the
 * object, so neither starts null.
 */
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class ZAM
    {
     
        public ZAM_NAG Header = new ZAM_NAG();
        public List<ZAM_POZ> Items = new List<ZAM_POZ>();

       

    }
    public class ZAM_NAG
    {
        /// <summary>
        /// Required but given no Length, unlike the other header strings.
        /// </summary>
        [Common.Types.FieldAttribute(Required = true)]
        public string LP_ZAM;
        [Common.Types.FieldAttribute(Length = 50, Required = true)]
        public string ZRODLO_CEL;
        [Common.Types.FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        [Common.Types.FieldAttribute(Length = 50, Required = true)]
        public string NR_ZAM;
        [Common.Types.FieldAttribute(Length = 20, Required = true)]
        public string NR_ZAM_KLT;
        /// <summary>
        /// Both dates start as DateTime.MinValue until they are set.
        /// </summary>
        public DateTime DATA_ZAM = new DateTime();
        public DateTime DATA_DOST = new DateTime();
        /// <summary>
        /// Kept apart from Items, so adding lines does not change this count.
        /// </summary>
        public int ILOSC_POZ;
        public int TYP_ZRODLA;
        /// <summary>
        /// Length 10 here, and 30 for NAZWISKO and IMIE, against 20 and 50 for the same fields in
        /// PRA.
        /// </summary>
        [Common.Types.FieldAttribute(Length = 10, Required = true)]
        public string ID_PRAC;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string NAZWISKO;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string IMIE;
        [Common.Types.FieldAttribute(Length = 25, Required = true)]
        public string ID_KLT;
        [Common.Types.FieldAttribute(Length = 100, Required = true)]
        public string NAZWA;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string MIASTO;
        [Common.Types.FieldAttribute(Length = 25, Required = true)]
        public string ULICA;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string ID_CENNIK;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string TYP_ZAM;
        /// <summary>
        /// RODZ_DOK allows only 2 characters.
        /// </summary>
        [Common.Types.FieldAttribute(Length = 2, Required = true)]
        public string RODZ_DOK;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string SPOSOB_DOST;
        [Common.Types.FieldAttribute(Length = 200, Required = true)]
        public string ADRES_DOST;
        [Common.Types.FieldAttribute(Length = 30, Required = true)]
        public string FORMA_PLT;
        public int TERMIN_LT;
        /// <summary>
        /// A plain decimal with no Prec or Scale, unlike the RABAT fields elsewhere, which use Prec
        /// 5 and Scale 2.
        /// </summary>
        public decimal RABAT_ZAM;
        public int WSK_PRM;
        public int ID_PRM_JALLELIX;
        [Common.Types.FieldAttribute(Length = 100, Required = true)]
        public string NAZWA_PRM;
        [Common.Types.FieldAttribute(Length = 300, Required = true)]
        public string UWAGI;

    }
    /// <summary>
    /// Order line with no FieldAttribute on any field, so it carries no Length or Required rules.
    /// </summary>
    public class ZAM_POZ
    {
        public int NR_POZ;
        public string ID_ASO;
        public string EAN;
        public string NAZWA;
        public decimal ILOSC_SZT;
        public decimal ILOSC;
        public string ID_JED;
        public int ILOSC_NZ;
        public decimal CENA_NETTO;
        public decimal CENA_NETTO_RABAT;
        public decimal RABAT;
        public int UKRYJ_RABAT;
        public int WSK_GRATIS;
        public int WSK_PRM;
        /// <summary>
        /// Held as a string, while the header's ID_PRM_JALLELIX is an int.
        /// </summary>
        public string ID_PRM_JALLELIX;
        public string ID_PRM_DYST;
        /// <summary>
        /// Starts as DateTime.MinValue.
        /// </summary>
        public DateTime DATA_NZ = new DateTime();
        
    }
}
