/*
 * Flat SMG record of eight required fields. It holds text IDs with lengths, the decimals STAN
 * (scale 4) and WART_NETTO (scale 2), the date DATA_STANU, and the currency code.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class SMG
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string ID_ASO;
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal STAN;
        [Field(Length = 50, Required = true)]
        public string ID_JED;
        [Field(Length = 50, Required = true)]
        public string ID_PROD;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
        /// <summary>
        /// ID_WALUTA allows at most three characters.
        /// </summary>
        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;
        [Field(Length = 100, Required = true)]
        public DateTime DATA_STANU;
    }
}
