/*
 * Holds one ask document: a header and its item list, both created empty.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ASK_A
    {
        public ASK_NAG Header = new ASK_NAG();
        public List<ASK_POZ> Items = new List<ASK_POZ>();
    }
}
