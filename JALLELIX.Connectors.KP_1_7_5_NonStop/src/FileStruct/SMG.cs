/*
 * Stock level of one article in one store; MapperSMG fills every field except OPIS from an ASO
 * record.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class SMG
    {
        /// <summary>
        /// Symbol Magazynu (Dystrybutora)
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_ASO;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal STAN;
        /// <summary>
        /// Optional here, with Length 30 against 20 on ASO.ID_JED.
        /// </summary>
        [FieldAttribute(Length = 30, Required = false)]
        public string ID_JED;
        [FieldAttribute(Length = 100, Required = false)]
        public string OPIS;
    }
}
