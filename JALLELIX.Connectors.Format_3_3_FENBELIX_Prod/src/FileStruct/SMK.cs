/*
 * Declares the SMK document as an SMK_NAG header and a list of SMK_POZ items, both created with
 * the instance; MapperSMK replaces both whenever it starts a new document.
 */
using System;
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class SMK_POZ
    {
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string ID_KLT_ASO;
        [Field(Length = 50, Required = true)] public string ZRODLO_CEL;
        /// <summary>
        /// DATA_DOK is the only field here flagged DateWithTime. It has no initializer, but it
        /// defaults to DateTime.MinValue anyway.
        /// </summary>
        [Field(Required = true, DateWithTime = true)] public DateTime DATA_DOK;
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal ILOSC;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WART_NETTO;
    }

    public class SMK_NAG
    {
        [Field(Length = 50, Required = true)] public string ID_ASK;
        [Field(Required = true)] public DateTime DATA_STANU = DateTime.MinValue;
    }

    public class SMK
    {
        public SMK_NAG Header = new SMK_NAG();
        public List<SMK_POZ> Items = new List<SMK_POZ>();
    }
}
