/*
 * Holds an ASK document header; only ID_ASK has a Field attribute, which marks it required with
 * length 50.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ASK_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ID_ASK;
        public DateTime DATA_OD;
        public DateTime DATA_DO;
    }
}
