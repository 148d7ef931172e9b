/*
 * Declares an item record of ten fields, all marked required: six strings with declared lengths,
 * the DATA_DOK date and three decimals.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPK_POZ
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string ID_KLT;

        [Field(Length = 50, Required = true)]
        public string ID_KAT_ASO;

        [Field(Length = 3, Required = true)]
        public string ID_TYP;

        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;

        [Field(Required = true)]
        public DateTime DATA_DOK;

        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;

        /// <summary>
        /// ILOSC and ILOSC_KAT declare scale 4 and WART_NETTO declares scale 2; all three use
        /// precision 19.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC;

        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC_KAT;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
    }
}
