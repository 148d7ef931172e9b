/*
 * Header and Items are both created at construction, so neither is null on a new SELLEBEX.
 */
using JALLELIX.Common.Types;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    /// <summary>
    /// One order's header and its item rows.
    /// </summary>
    public class SELLEBEX
    {
        public SELLEBEX_NAG Header = new SELLEBEX_NAG();
        public List<SELLEBEX_POZ> Items = new List<SELLEBEX_POZ>();
    }

    public class SELLEBEX_POZ
    {
        [Field(Required = true)]
        public int NR_POZ;
        [Field(Length = 50, Required = false)]
        public string ID_ASO;
        /// <summary>
        /// ILOSC_ZRE keeps four decimal places but ILOSC_ZAM only two, and both are required.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC_ZRE;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal ILOSC_ZAM;
        /// <summary>
        /// ID_ASO, ID_POW_POZ and POW_POZ_OPIS are optional, so an item may carry only its number
        /// and the two quantities.
        /// </summary>
        [Field(Length = 50, Required = false)]
        public string ID_POW_POZ;
        [Field(Length = 100, Required = false)]
        public string POW_POZ_OPIS;
    }

    public class SELLEBEX_NAG
    {
        /// <summary>
        /// ZRODLO_CEL, ID_MAG and NR_ZAM are the required header fields.
        /// </summary>
        [Field(Length = 50, Required = true)]
        public string ZRODLO_CEL;
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string NR_ZAM;
        /// <summary>
        /// ID_STATUS and STATUS_OPIS are optional, and an unset ID_STATUS reads 0.
        /// </summary>
        [Field(Required = false)]
        public int ID_STATUS;
        [Field(Length = 100, Required = false)]
        public string STATUS_OPIS;
    }
}
