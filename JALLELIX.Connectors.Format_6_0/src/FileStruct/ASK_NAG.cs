/*
 * Ask header with a required 50-character ID_ASK and a date range starting at DateTime.MinValue.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ASK_NAG
    {
        [Field(Length = 50, Required = true)]
        public String ID_ASK;
        public DateTime DATA_OD = default(DateTime);
        public DateTime DATA_DO = default(DateTime);
    }
}
