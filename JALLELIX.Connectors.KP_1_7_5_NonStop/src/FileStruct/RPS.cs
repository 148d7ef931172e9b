/*
 * Groups one RPS_NAG header with its RPS_POZ lines, both created non-null.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class RPS
    {
        public RPS_NAG Header = new RPS_NAG();
        public List<RPS_POZ> Items = new List<RPS_POZ>();
    }
}
