/*
 * Item row of an ask document; its string fields have no Field attributes and start null.
 */
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ASK_POZ
    {
        public String ID_ASK;
        public String ID_MAG;
        public String ID_ASO;
        public String ID_KAT_ASO;
        public String ZRODLO_CEL;
        public String NAZWA;
    }
}
