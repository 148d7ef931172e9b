/*
 * Declares the RPK document as one RPK_NAG header and a list of RPK_POZ items, both created with
 * the object; every field is tagged required.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class RPK_POZ
    {
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string ID_KLT;
        [Field(Length = 50, Required = true)] public string ID_KAT_ASO;
        [Field(Length = 3, Required = true)] public string ID_TYP;
        [Field(Length = 50, Required = true)] public string ZRODLO_CEL;
        [Field(Length = 3, Required = true)] public string ID_WALUTA;
        /// <summary>
        /// ILOSC and ILOSC_KAT share precision 19 and scale 4, while WART_NETTO uses scale 2.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal ILOSC;
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal ILOSC_KAT;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WART_NETTO;
        /// <summary>
        /// DATA_DOK and the header dates start at DateTime.MinValue, the same value as a DateTime
        /// left unset.
        /// </summary>
        [Field(Required = true)] public DateTime DATA_DOK = DateTime.MinValue;
    }

    public class RPK_NAG
    {
        [Field(Length = 50, Required = true)] public string ID_ASK;
        [Field(Required = true)] public DateTime DATA_OD = DateTime.MinValue;
        [Field(Required = true)] public DateTime DATA_DO = DateTime.MinValue;
    }

    public class RPK
    {
        public RPK_NAG Header = new RPK_NAG();
        public List<RPK_POZ> Items = new List<RPK_POZ>();
    }
}
