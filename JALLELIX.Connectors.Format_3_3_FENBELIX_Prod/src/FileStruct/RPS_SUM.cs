/*
 * Declares the RPS_SUM block: a required RODZ_DATA of up to 10 characters, and required DATA_OD
 * and DATA_DO that start at DateTime.MinValue.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class RPS_SUM
    {
        [Field(Length = 10, Required = true)] public string RODZ_DATA;
        [Field(Required = true)] public DateTime DATA_OD = DateTime.MinValue;
        [Field(Required = true)] public DateTime DATA_DO = DateTime.MinValue;
    }
}
