/*
 * Holds the RPS sum part: three required fields, namely two dates and RODZ_DATA with length 10.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPS_SUM
    {
        [Field(Required = true)]
        public DateTime DATA_OD;

        [Field(Required = true)]
        public DateTime DATA_DO;

        [Field(Length = 10, Required = true)]
        public string RODZ_DATA;
    }
}
