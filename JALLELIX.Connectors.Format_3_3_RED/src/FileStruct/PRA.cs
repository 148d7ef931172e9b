/*
 * Declares a flat record of six string fields: ID_PRAC and ID_MAG have length 20, the two names
 * have length 50, and only TEL and EMAIL are optional.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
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
