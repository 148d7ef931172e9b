/*
 * Declares an item record of six required fields: three strings of length 50, a date and two
 * decimals at scales 4 and 2.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SMK_POZ
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string ID_KLT_ASO;

        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;

        /// <summary>
        /// DATA_DOK is the only field in these records flagged DateWithTime.
        /// </summary>
        [Field(Required = true, DateWithTime = true)]
        public DateTime DATA_DOK;

        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
    }
}
