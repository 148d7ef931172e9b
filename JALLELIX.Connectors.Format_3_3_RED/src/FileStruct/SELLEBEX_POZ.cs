/*
 * Declares an item record of six fields: NR_POZ, ILOSC_ZRE and ILOSC_ZAM are required, and the
 * three strings are optional.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class SELLEBEX_POZ
    {
        /// <summary>
        /// MapperSELLEBEX fills this by parsing the IdPozycjiZamowienia column.
        /// </summary>
        [Field(Required = true)]
        public int NR_POZ;
        
        [Field(Length = 50, Required = false)]
        public string ID_ASO;
        
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC_ZRE;
        
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal ILOSC_ZAM;
        
        [Field(Length = 50, Required = false)]
        public string ID_POW_POZ;
        
        [Field(Length = 100, Required = false)]
        public string POW_POZ_OPIS;
    }
}
