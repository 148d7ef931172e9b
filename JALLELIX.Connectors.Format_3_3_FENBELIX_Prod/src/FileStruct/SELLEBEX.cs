/*
 * Declares the SELLEBEX document with its SELLEBEX_NAG header and SELLEBEX_POZ items.
 * MapperSELLEBEX builds one document per order id, filling the header from the query row and
 * setting NR_POZ on each item.
 */
using System.Collections.Generic;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class SELLEBEX_POZ
    {
        [Field(Required = true)] public int NR_POZ;
        [Field(Length = 50, Required = false)] public string ID_ASO;
        /// <summary>
        /// ILOSC_ZRE is declared with scale 4, and ILOSC_ZAM with scale 2.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal ILOSC_ZRE;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal ILOSC_ZAM;
        [Field(Length = 50, Required = false)] public string ID_POW_POZ;
        [Field(Length = 100, Required = false)] public string POW_POZ_OPIS;
    }

    public class SELLEBEX_NAG
    {
        [Field(Length = 50, Required = true)] public string ZRODLO_CEL;
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string NR_ZAM;
        /// <summary>
        /// ID_STATUS is optional; MapperSELLEBEX always writes 0 to it, along with an empty
        /// STATUS_OPIS.
        /// </summary>
        [Field(Required = false)] public int ID_STATUS;
        [Field(Length = 100, Required = false)] public string STATUS_OPIS;
    }

    public class SELLEBEX 
    {
        public SELLEBEX_NAG Header = new SELLEBEX_NAG();
        public List<SELLEBEX_POZ> Items = new List<SELLEBEX_POZ>();
    }

}
