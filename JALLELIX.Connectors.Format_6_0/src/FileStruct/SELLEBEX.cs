/*
 * Defines the SELLEBEX document: a header and item rows, with a constructor that creates both so
 * neither starts null. The header holds ZRODLO_CEL, ID_MAG and NR_ZAM as required strings, plus an
 * optional status code and text. Items hold a required NR_POZ and two required decimals, and their
 * strings are optional.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FileStruct
{
    public class SELLEBEX_POZ
    {
        [Field(Required = true)]
        public Int32 NR_POZ;
        [Field(Length = 50, Required = false)]
        public String ID_ASO;
        /// <summary>
        /// ILOSC_ZRE has scale 4 but ILOSC_ZAM only scale 2, for example 2.5000 against 2.50.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public Decimal ILOSC_ZRE;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public Decimal ILOSC_ZAM;
        [Field(Length = 50, Required = false)]
        public String ID_POW_POZ;
        [Field(Length = 100, Required = false)]
        public String POW_POZ_OPIS;
    }

    public class SELLEBEX_NAG
    {
        [Field(Length = 50, Required = true)]
        public String ZRODLO_CEL;
        [Field(Length = 50, Required = true)]
        public String ID_MAG;
        [Field(Length = 50, Required = true)]
        public String NR_ZAM;
        [Field(Required = false)]
        public Int32 ID_STATUS;
        [Field(Length = 100, Required = false)]
        public String STATUS_OPIS;
    }

    public class SELLEBEX
    {

        public SELLEBEX()
        {
            Header = new SELLEBEX_NAG();
            Items = new List<SELLEBEX_POZ>();
        }

        public SELLEBEX_NAG Header;
        public List<SELLEBEX_POZ> Items;
    }
}
