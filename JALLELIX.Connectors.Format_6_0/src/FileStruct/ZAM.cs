/*
 * ZAM document whose constructor creates an empty ZAM_NAG header and ZAM_POZ list, so neither
 * starts null.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ZAM
    {
        public ZAM()
        {
            Header = new ZAM_NAG();
            Items = new List<ZAM_POZ>();
        }

        public ZAM_NAG Header;
        public List<ZAM_POZ> Items;
    }
}
