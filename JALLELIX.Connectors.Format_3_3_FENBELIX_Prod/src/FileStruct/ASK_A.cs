/*
 * Holds the shape that AskMapper deserializes ask data into: an ASK_A with one ASK_NAG header and
 * a list of ASK_POZ items, both created with the instance so neither starts null. Only ID_ASK
 * carries a Field attribute (length 50, required).
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class ASK_A
    {
        public ASK_NAG Header = new ASK_NAG();
        public List<ASK_POZ> Items = new List<ASK_POZ>();
    }

    public class ASK_NAG
    {
        [Field(Length = 50, Required = true)] public string ID_ASK;
        public DateTime DATA_OD = DateTime.MinValue;
        public DateTime DATA_DO = DateTime.MinValue;
    }

    public class ASK_POZ
    {
        public string ID_ASK;
        public string ID_MAG;
        public string ID_ASO;
        public string ID_KAT_ASO;
        public string ZRODLO_CEL;
        public string NAZWA;
    }
}
