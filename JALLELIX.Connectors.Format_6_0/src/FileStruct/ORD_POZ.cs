/*
 * Order line with no Field attributes; its numeric fields start at zero and its strings at null
 * until set.
 */
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ORD_POZ
    {
        public Int32 ITEM;
        public String PRODUCT_ID;
        public String EAN;
        public String PRODUCT_NAME;
        public Decimal UNIT_QUANTITY;
        public Decimal QUANTITY;
        public String MEASURE_UNIT_ID;
        public Decimal DISCOUNT;
        public Int32 IS_PROMOTION;
        public Int32 PROMOTION_ID;
        public String PROMOTION_NAME;
    }
}
