/*
 * Holds a header, an item list and an RPS_SUM part; no other document class here has a third part.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPS
    {
        public RPS_NAG Header = new RPS_NAG();
        public List<RPS_POZ> Items = new List<RPS_POZ>();
        public RPS_SUM Sum = new RPS_SUM();
    }
}
