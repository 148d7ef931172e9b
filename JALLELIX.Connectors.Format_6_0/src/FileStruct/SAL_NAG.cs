/*
 * Header of a SAL document. TYPE_ID, BRANCH_ID, DOC_ID, CURRENCY_ID, CUSTOMER_ID, COR_DOC_ID and
 * all three dates are required; TYPE_SALE_ID and FIELD_1 to FIELD_3 are optional.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class SAL_NAG
    {
        /// <summary>
        /// TYPE_ID, CURRENCY_ID and TYPE_SALE_ID are each limited to 3 characters.
        /// </summary>
        [Field(Length = 3, Required = true)]
        public String TYPE_ID;
        [Field(Length = 50, Required = true)]
        public String BRANCH_ID; 
        [Field(Length = 50, Required = true)]
        public String DOC_ID;    
        [Field(Length = 3, Required = true)]
        public String CURRENCY_ID;
        [Field(Length = 50, Required = true)]
        public String CUSTOMER_ID;
        [Field(Length = 50, Required = true)]
        public String COR_DOC_ID;
        [Field(Length = 3, Required = false)]
        public String TYPE_SALE_ID;
        [Field(Length = 200, Required = false)]
        public String FIELD_1;
        [Field(Length = 200, Required = false)]
        public String FIELD_2;
        [Field(Length = 200, Required = false)]
        public String FIELD_3;
        /// <summary>
        /// All three dates start at DateTime.MinValue, which is the value of default(DateTime).
        /// </summary>
        [Field(Required = true)]
        public DateTime ISSUE_DATE = default(DateTime);
        [Field(Required = true)]
        public DateTime SALE_DATE = default(DateTime);
        [Field(Required = true)]
        public DateTime COR_DOC_DATE = default(DateTime);
    }

}
