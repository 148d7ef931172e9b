/*
 * Order header. SOURCE, BRANCH_ID, PURCHASE_ORDER and CUSTOMER_ID are the required strings; the
 * employee, customer name, address, tax id and comment fields are optional.
 */
using JALLELIX.Common.Types;
using System;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class ORD_NAG
    {
        [Field(Length = 50, Required = true)]
        public String SOURCE;
        [Field(Length = 50, Required = true)]
        public String BRANCH_ID;
        [Field(Length = 50, Required = true)]
        public String PURCHASE_ORDER;
        [Field(Length = 50, Required = false)]
        public String EMPLOYEE_ID;
        [Field(Length = 100, Required = false)]
        public String LAST_NAME_EMP;
        [Field(Length = 100, Required = false)]
        public String FIRST_NAME_EMP;
        [Field(Length = 50, Required = true)]
        public String CUSTOMER_ID;
        [Field(Length = 100, Required = false)]
        public String CUSTOMER_NAME;
        [Field(Length = 100, Required = false)]
        public String CITY;
        [Field(Length = 100, Required = false)]
        public String STREET;
        [Field(Length = 10, Required = false)]
        public String APT_NUMBER;
        [Field(Length = 15, Required = false)]
        public String TIN;
        /// <summary>
        /// ORDER_DISCOUNT has no Field attribute, unlike the strings around it, so it carries no
        /// precision, scale or required setting.
        /// </summary>
        public Decimal ORDER_DISCOUNT;
        [Field(Length = 500, Required = false)]
        public String COMMENTS;
        /// <summary>
        /// Both dates also lack an attribute and start at DateTime.MinValue, which is the value of
        /// default(DateTime).
        /// </summary>
        public DateTime ORDER_DATE = default(DateTime);
        public DateTime DELIVERY_DATE = default(DateTime);
    }
}
