/*
 * Defines an RPK document: a header with ID_ASK and a required date range, and a list of item
 * rows; the RPK constructor creates both, so neither starts null. Items carry ID_MAG, ID_KLT,
 * ID_KAT_ASO, ID_TYP, ZRODLO_CEL and ID_WALUTA strings, two quantities, a net value and DATA_DOK.
 */
using System;
using JALLELIX.Common.Types;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class RPK_POZ
    {
        [Field(Length = 50, Required = true)]
        public String ID_MAG;
        [Field(Length = 50, Required = true)]
        public String ID_KLT;
        [Field(Length = 50, Required = true)]
        public String ID_KAT_ASO;
        [Field(Length = 3, Required = true)]
        public String ID_TYP;
        [Field(Length = 50, Required = true)]
        public String ZRODLO_CEL;
        [Field(Length = 3,  Required = true)]
        public String ID_WALUTA;
        /// <summary>
        /// Quantities use scale 4 while WART_NETTO uses scale 2, for example 1.2500 against 10.00.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public Decimal ILOSC;
        [Field(Prec = 19, Scale = 4, Required = true)]
        public Decimal ILOSC_KAT;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal WART_NETTO;
        [Field(Required = true)]
        public DateTime DATA_DOK = default(DateTime);
    }

    public class RPK_NAG
    {
        [Field(Length = 50, Required = true)]
        public String ID_ASK;
        [Field(Required = true)]
        public DateTime DATA_OD = default(DateTime);
        [Field(Required = true)]
        public DateTime DATA_DO = default(DateTime);
    }

    public class RPK
    {
        public RPK()
        {
            Header = new RPK_NAG();
            Items = new List<RPK_POZ>();
        }

        public RPK_NAG Header;
        public List<RPK_POZ> Items;
    }
}
