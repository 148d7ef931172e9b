/*
 * Holds the same three fields as ASK_NAG, but here every field carries a required Field attribute.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPK_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ID_ASK;

        [Field(Required = true)]
        public DateTime DATA_OD;

        [Field(Required = true)]
        public DateTime DATA_DO;
    }
}
