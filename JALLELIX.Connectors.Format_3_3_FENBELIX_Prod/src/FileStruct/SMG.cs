/*
 * Declares the SMG record: required identifiers, a STAN quantity at scale 4, a WART_NETTO value at
 * scale 2, a currency code of up to 3 characters, and a DATA_STANU date that starts at
 * DateTime.MinValue.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class SMG
    {
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string ID_ASO;
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal STAN;
        [Field(Length = 50, Required = true)] public string ID_JED;
        [Field(Length = 50, Required = true)] public string ID_PROD;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WART_NETTO;
        [Field(Length = 3, Required = true)] public string ID_WALUTA;
        [Field(Length = 100, Required = true)] public DateTime DATA_STANU = DateTime.MinValue;
    }
}
