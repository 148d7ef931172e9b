/*
 * Holds a header and an item list; MapperSELLEBEX replaces both with new instances for each order.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SELLEBEX
    {
        public SELLEBEX_NAG Header = new SELLEBEX_NAG();
        public List<SELLEBEX_POZ> Items = new List<SELLEBEX_POZ>();
    }
}
