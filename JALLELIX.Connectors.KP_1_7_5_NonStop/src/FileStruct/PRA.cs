/*
 * Employee record in which identifier, store, surname and first name are required and phone and
 * e-mail are optional, each string capped by the Length in its FieldAttribute.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class PRA
    {
        /// <summary>
        /// Length 20 here, while ZAM_NAG.ID_PRAC allows 10.
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_PRAC;
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        [FieldAttribute(Length = 50, Required = true)]
        public string NAZWISKO;
        [FieldAttribute(Length = 50, Required = true)]
        public string IMIE;
        [FieldAttribute(Length = 20, Required = false)]
        public string TEL;
        [FieldAttribute(Length = 50, Required = false)]
        public string EMAIL;
    }
}
