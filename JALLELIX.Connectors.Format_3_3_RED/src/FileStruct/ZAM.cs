/*
 * Holds a ZAM_NAG header and a list of ZAM_POZ items, both created empty.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ZAM
    {
        public ZAM_NAG Header = new ZAM_NAG();
        public List<ZAM_POZ> Items = new List<ZAM_POZ>();
    }
}
