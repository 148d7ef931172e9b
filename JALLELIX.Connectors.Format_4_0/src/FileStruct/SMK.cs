/*
 * Defines the SMK document shape: SMK holds an SMK_NAG header and a list of SMK_POZ items, both
 * created at construction.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class SMK
    {
        public SMK_NAG Header = new SMK_NAG();
        public List<SMK_POZ> Items = new List<SMK_POZ>();
    }

    public class SMK_POZ
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string ID_KLT_ASO;
        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;
        /// <summary>
        /// DATA_DOK has DateWithTime = true, while the header's DATA_STANU does not.
        /// </summary>
        [Field(Required = true, DateWithTime=true)]
        public DateTime DATA_DOK;
        /// <summary>
        /// ILOSC keeps four decimal places and WART_NETTO two.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
    }

    public class SMK_NAG
    {
        /// <summary>
        /// The header holds only ID_ASK and DATA_STANU, both required.
        /// </summary>
        [Field(Length = 50, Required = true)]
        public string ID_ASK;
        [Field(Required = true)]
        public DateTime DATA_STANU;
    }
}
