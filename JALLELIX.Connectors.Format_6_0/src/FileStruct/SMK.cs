/*
 * Defines the SMK document: a header with a required ID_ASK and DATA_STANU, and a list of item
 * rows whose fields are all required. The constructor creates both the header and the list.
 */
using System;
using JALLELIX.Common.Types;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class SMK_POZ
    {
        [Field(Length = 50, Required = true)]
        public String ID_MAG;
        [Field(Length = 50, Required = true)]
        public String ID_KLT_ASO;
        [Field(Length = 50, Required = true)]
        public String ZRODLO_CEL;
        /// <summary>
        /// DATA_DOK is the only date here flagged DateWithTime; it has no initializer but, as a
        /// DateTime, still starts at DateTime.MinValue.
        /// </summary>
        [Field(Required = true, DateWithTime = true)]
        public DateTime DATA_DOK;
        [Field(Prec = 19, Scale = 4, Required = true)]
        public Decimal ILOSC;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal WART_NETTO;
    }

    public class SMK_NAG
    {
        [Field(Length = 50, Required = true)]
        public String ID_ASK;
        [Field(Required = true)]
        public DateTime DATA_STANU = default(DateTime);
    }

    public class SMK
    {
        public SMK()
        {
            Header = new SMK_NAG();
            Items = new List<SMK_POZ>();
        }

        public SMK_NAG Header;
        public List<SMK_POZ> Items;
    }

}
