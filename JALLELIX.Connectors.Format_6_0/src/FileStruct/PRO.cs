/*
 * Product record. Each Field attribute gives a length, or a precision and scale, together with a
 * required flag. Only PRODUCER_PRODUCT_ID, STAN_PP and ID_TYP are optional, and the last two are
 * also marked IsNonExported.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class PRO
    {
        [Field(Length = 50, Required = true)]
        public String BRANCH_ID;
        [Field(Length = 50, Required = true)]
        public String PRODUCT_ID;
        [Field(Length = 50, Required = false)]
        public String PRODUCER_PRODUCT_ID;
        [Field(Length = 15, Required = true)]
        public String EAN;
        [Field(Length = 100, Required = true)]
        public String PRODUCT_NAME_1;
        [Field(Length = 100, Required = true)]
        public String PRODUCT_NAME_2;
        [Field(Length = 3, Required = true)]
        public String CURRENCY_ID;
        /// <summary>
        /// Precision 19 with scale 2 allows up to 17 digits before the point, so a price such as
        /// 12.50 keeps two decimals.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal NET_PRICE;
        [Field(Prec = 5, Scale = 2, Required = true)]
        public Decimal VAT;
        [Field(Length = 50, Required = true)]
        public String MEASURE_UNIT_ID;
        [Field(Length = 100, Required = true)]
        public String MEASURE_UNIT;
        [Field(Length = 50, Required = true)]
        public String PRODUCER_ID;
        [Field(Length = 100, Required = true)]
        public String PRODUCER_NAME;
        [Field(Required = true)]
        public Int32 ACTIVITY;
        [Field(Prec = 19, Scale = 2, Required = false, IsNonExported = true)]
        public Decimal STAN_PP;
        [Field(Length = 100, Required = false, IsNonExported = true)]
        public String ID_TYP;
        /// <summary>
        /// Both multipliers keep eight decimal places, for example 0.12500000, compared with two
        /// for the prices.
        /// </summary>
        [Field(Prec = 19, Scale = 8, Required = true)]
        public Decimal MULTIPLIER;
        [Field(Prec = 19, Scale = 8, Required = true)]
        public Decimal MULTIPLIER_VOL;
    }
}
