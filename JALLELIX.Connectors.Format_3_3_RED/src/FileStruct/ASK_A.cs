/*
 * Holds an ASK document: one ASK_NAG header and a list of ASK_POZ items, both created empty.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ASK_A
    {
        public ASK_NAG Header = new ASK_NAG();
        public List<ASK_POZ> Items = new List<ASK_POZ>();
    }
}
