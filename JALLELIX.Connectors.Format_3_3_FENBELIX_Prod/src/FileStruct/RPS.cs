/*
 * Groups an RPS document from its RPS_NAG header, RPS_POZ items and RPS_SUM block, all created
 * with the instance.
 */
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class RPS
    {
        public RPS_NAG Header = new RPS_NAG();
        public List<RPS_POZ> Items = new List<RPS_POZ>();
        public RPS_SUM Sum = new RPS_SUM();
    }
}
