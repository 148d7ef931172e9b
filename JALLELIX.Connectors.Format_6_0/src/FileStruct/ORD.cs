/*
 * Order document whose constructor creates an empty header and item list, so neither starts null.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ORD
    {
        public ORD()
        {
            Header = new ORD_NAG();
            Items = new List<ORD_POZ>();
        }

        public ORD_NAG Header;
        public List<ORD_POZ> Items;
    }
}
