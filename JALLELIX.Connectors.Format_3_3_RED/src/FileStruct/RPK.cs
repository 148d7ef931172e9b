/*
 * Holds an RPK document: one RPK_NAG header and a list of RPK_POZ items, both created empty.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPK
    {
        public RPK_NAG Header = new RPK_NAG();
        public List<RPK_POZ> Items = new List<RPK_POZ>();
    }
}
