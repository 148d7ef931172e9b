/*
 * Flat KLT record. Each field's Field attribute gives a text length or a decimal precision and
 * scale, and marks the field required or not.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class KLT 
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string ID_KLT;
        [Field(Length = 50, Required = true)]
        public string ID_PLT;
        [Field(Length = 100, Required = true)]
        public string NAZWA;
        [Field(Length = 100, Required = true)]
        public string SKROT;
        /// <summary>
        /// ID_KRAJ allows at most two characters and ID_WALUTA three.
        /// </summary>
        [Field(Length = 2, Required = true)]
        public string ID_KRAJ;
        [Field(Length = 100, Required = true)]
        public string MIASTO;
        [Field(Length = 10, Required = true)]
        public string KOD;
        [Field(Length = 100, Required = true)]
        public string ULICA;
        [Field(Length = 10, Required = true)]
        public string NR_LOK;
        [Field(Length = 30, Required = true)]
        public string NIP;
        /// <summary>
        /// ST_MOB is a required int, while ZABLOKOWANY and the DOST_ ints are optional; as value
        /// types they still read 0 when unset.
        /// </summary>
        [Field(Required = true)]
        public int ST_MOB;
        [Field(Required = false)]
        public int ZABLOKOWANY;
        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;
        /// <summary>
        /// LIMIT_KREDYT and LIMIT_SALDO are optional, while MIN_LOGIST has the same precision 19,
        /// scale 2 and is required.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = false)]
        public decimal LIMIT_KREDYT;
        [Field(Prec = 19, Scale = 2, Required = false)]
        public decimal LIMIT_SALDO;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal MIN_LOGIST;
        /// <summary>
        /// PH is optional text of up to 100 characters.
        /// </summary>
        [Field(Length = 100, Required = false)]
        public string PH;
        /// <summary>
        /// PLAT_TERMIN is the only field here with ReplaceZeroToEmptyString = true, and its default
        /// value is 0.
        /// </summary>
        [Field(Required = false, ReplaceZeroToEmptyString = true)]
        public int PLAT_TERMIN;
        [Field(Length = 50, Required = true)]
        public string PLAT_METOD;
        [Field(Required = false)]
        public int DOST_MIN;
        [Field(Required = false)]
        public int DOST_NA;
        /// <summary>
        /// DOST_DZIEN is the only DOST_ field stored as text, with up to 50 characters.
        /// </summary>
        [Field(Length = 50, Required = false)]
        public string DOST_DZIEN;
        [Field(Required = false)]
        public int DOST_LICZ;
        [Field(Required = false)]
        public int DOST_ROBOCZ;
    }
}
