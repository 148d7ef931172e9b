/*
 * Flat PRA record. ID_PRAC and ID_MAG are limited to 20 characters, and TEL and EMAIL are the only
 * optional fields.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class PRA
    {

        [Field(Length = 20, Required = true)]
        public string ID_PRAC;
        [Field(Length = 20, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string NAZWISKO;
        [Field(Length = 50, Required = true)]
        public string IMIE;
        [Field(Length = 20, Required = false)]
        public string TEL;
        [Field(Length = 50, Required = false)]
        public string EMAIL;
    }
}
