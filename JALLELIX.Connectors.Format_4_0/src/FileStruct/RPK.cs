/*
 * Defines the RPK document shape: RPK holds an RPK_NAG header and a list of RPK_POZ items, both
 * created at construction.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class RPK
    {
        public RPK_NAG Header = new RPK_NAG();
        public List<RPK_POZ> Items = new List<RPK_POZ>();
    }

    public class RPK_POZ
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string ID_KLT;
        [Field(Length = 50, Required = true)]
        public string ID_KAT_ASO;
        /// <summary>
        /// ID_TYP and ID_WALUTA allow at most three characters.
        /// </summary>
        [Field(Length = 3, Required = true)]
        public string ID_TYP;
        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;
        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;
        /// <summary>
        /// ILOSC and ILOSC_KAT keep four decimal places, while WART_NETTO keeps two.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC;
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC_KAT;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
        /// <summary>
        /// DATA_DOK is required and has no initializer, so it reads DateTime.MinValue until set.
        /// </summary>
        [Field(Required = true)]
        public DateTime DATA_DOK;
    }

    public class RPK_NAG
    {
        [Field(Length = 50, Required = true)]
        public string ID_ASK;
        /// <summary>
        /// DATA_OD and DATA_DO bound the header's date range and default to DateTime.MinValue when
        /// unset.
        /// </summary>
        [Field(Required = true)]
        public DateTime DATA_OD;
        [Field(Required = true)]
        public DateTime DATA_DO;
    }
}
