/*
 * Declares a header of two required fields: ID_ASK with length 50, and the DATA_STANU date.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SMK_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ID_ASK;

        [Field(Required = true)]
        public DateTime DATA_STANU;
    }
}
