/*
 * Flat customer record with no nested parts. Each Field attribute gives a length, or a precision
 * and scale for the coordinates, together with a required flag. Most fields are required; only
 * CUSTOMER_TYPE, the four REGION fields and the two coordinates are not.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class CUS
    {
        [Field(Length = 50, Required = true)]
        public String BRANCH_ID;
        [Field(Length = 50, Required = true)]
        public String CUSTOMER_ID;
        [Field(Length = 50, Required = true)]
        public String PAYER_ID;
        [Field(Length = 500, Required = true)]
        public String CUSTOMER_NAME_1;
        [Field(Length = 200, Required = true)]
        public String CUSTOMER_NAME_2;
        [Field(Length = 50, Required = false)]
        public String CUSTOMER_TYPE;
        [Field(Length = 10, Required = true)]
        public String COUNTRY_ID;
        [Field(Length = 100, Required = true)]
        public String CITY;
        [Field(Length = 20, Required = true)]
        public String POSTAL_CODE;
        [Field(Length = 100, Required = true)]
        public String STREET;
        [Field(Length = 50, Required = true)]
        public String APT_NUMBER;
        [Field(Length = 50, Required = true)]
        public String TIN;
        [Field(Required = true)]
        public Int32 ACTIVITY;
        /// <summary>
        /// Precision 10 with scale 7 leaves three digits before the point, for example 52.1234567;
        /// LONGITUDE below has the same settings, including ReplaceZeroToEmptyString.
        /// </summary>
        [Field(Prec = 10, Scale = 7, Required = false, ReplaceZeroToEmptyString = true)]
        public Decimal LATITUDE;
        [Field(Prec = 10, Scale = 7, Required = false, ReplaceZeroToEmptyString = true)]
        public Decimal LONGITUDE;
        [Field(Length = 100, Required = false)]
        public String REGION_1;
        [Field(Length = 100, Required = false)]
        public String REGION_2;
        [Field(Length = 100, Required = false)]
        public String REGION_3;
        [Field(Length = 100, Required = false)]
        public String REGION_4;
    }
}
