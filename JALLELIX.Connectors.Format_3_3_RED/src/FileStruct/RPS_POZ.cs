/*
 * Declares an item record of nineteen fields: the first sixteen are required, and POLE_1 to
 * POLE_3, with length 200, are optional.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPS_POZ
    {
        /// <summary>
        /// NR_POZ is an int whose attribute sets only Required.
        /// </summary>
        [Field(Required = true)]
        public int NR_POZ;

        [Field(Length = 50, Required = true)]
        public string ID_ASO;

        [Field(Length = 50, Required = true)]
        public string ID_JED;

        [Field(Length = 50, Required = true)]
        public string ID_PROD;

        /// <summary>
        /// ILOSC and ILOSC_BYLO declare scale 4; every other decimal in this record declares scale
        /// 2, and all use precision 19.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC;

        /// <summary>
        /// ILOSC, WART_NETTO and WARTOSC_VAT each have a _BYLO field with the same precision and
        /// scale.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC_BYLO;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO_BYLO;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WARTOSC_VAT;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WARTOSC_VAT_BYLO;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_ZAKUPU;

        /// <summary>
        /// NR_ZAM and NR_DOK_KLT are required strings of length 50.
        /// </summary>
        [Field(Length = 50, Required = true)]
        public string NR_ZAM;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO_B;

        [Field(Length = 50, Required = true)]
        public string NR_DOK_KLT;

        /// <summary>
        /// DATA_DOK_KR also appears on RPS_NAG.
        /// </summary>
        [Field(Required = true)]
        public DateTime DATA_DOK_KR;
        
        [Field(Length = 200, Required = false)]
        public string POLE_1;
        
        [Field(Length = 200, Required = false)]
        public string POLE_2;
        
        [Field(Length = 200, Required = false)]
        public string POLE_3;
    }
}
