/*
 * ZAM item row with no Field attributes; numbers start at zero and strings at null.
 */
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ZAM_POZ
    {
        public Int32 NR_POZ;
        public String ID_ASO;
        public String EAN;
        public String NAZWA;
        public Decimal ILOSC_SZT;
        public Decimal ILOSC;
        public String ID_JED;
        public Decimal RABAT;
    }
}
