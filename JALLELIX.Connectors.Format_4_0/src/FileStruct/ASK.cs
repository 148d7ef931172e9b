/*
 * Defines the ASK document shape: ASK_A holds an ASK_NAG header and a list of ASK_POZ items. Both
 * are created at construction, so neither is null on a new instance.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class ASK_A
    {
        public ASK_NAG Header = new ASK_NAG();
        public List<ASK_POZ> Items = new List<ASK_POZ>();
    }

    public class ASK_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ID_ASK;
        /// <summary>
        /// The dates start at DateTime.MinValue, and only ID_ASK carries a Field attribute.
        /// </summary>
        public DateTime DATA_OD = new DateTime();
        public DateTime DATA_DO = new DateTime();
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
