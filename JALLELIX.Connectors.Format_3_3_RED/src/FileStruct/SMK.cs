/*
 * Holds a header and an item list; MapperSMK creates a fresh pair for each document.
 */
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SMK
    {
        public SMK_NAG Header = new SMK_NAG();
        public List<SMK_POZ> Items = new List<SMK_POZ>();
    }
}
