/*
 * Flat stock record: branch, product, unit, producer and currency ids, a four-decimal stock
 * quantity, a two-decimal net value and a stock date, all marked required.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class STO
    {
        [Field(Length = 50, Required = true)]
        public String BRANCH_ID;
        [Field(Length = 50, Required = true)]
        public String PRODUCT_ID;
        [Field(Prec = 19, Scale = 4, Required = true)]
        public Decimal STOCK;
        [Field(Length = 50, Required = true)]
        public String MEASURE_UNIT_ID;
        [Field(Length = 50, Required = true)]
        public String PRODUCER_ID;
        /// <summary>
        /// NET_VALUE keeps two decimals, for example 100.00.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal NET_VALUE;
        [Field(Length = 3, Required = true)]
        public String CURRENCY_ID;
        [Field(Length = 100, Required = true)]
        public DateTime STOCK_DATE = default(DateTime);
    }

}
