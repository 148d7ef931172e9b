/*
 * Declares a flat record of eight required fields: five strings, the DATA_STANU date and two
 * decimals, with STAN at scale 4 and WART_NETTO at scale 2.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SMG
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string ID_ASO;

        [Field(Length = 100, Required = true)]
        public DateTime DATA_STANU;

        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal STAN;

        [Field(Length = 50, Required = true)]
        public string ID_JED;

        [Field(Length = 50, Required = true)]
        public string ID_PROD;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;

        /// <summary>
        /// ID_WALUTA declares length 3, as in ASO, RPS_NAG and RPK_POZ.
        /// </summary>
        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;
    }
}
