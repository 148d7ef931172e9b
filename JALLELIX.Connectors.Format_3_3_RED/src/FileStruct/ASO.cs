/*
 * Declares a flat record of seventeen fields whose Field attributes give each string a length,
 * each decimal a precision and scale, and each field a required flag; VAT, STAN_PP and ID_TYP are
 * the only fields not marked required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ASO
    {
        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string ID_ASO;

        [Field(Length = 50, Required = true)]
        public string NR_FAB;

        [Field(Length = 30, Required = true)]
        public string EAN;

        [Field(Length = 100, Required = true)]
        public string NAZWA;

        [Field(Length = 100, Required = true)]
        public string SKROT;

        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;

        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO;

        [Field(Prec = 5, Scale = 2, Required = false)]
        public decimal VAT;

        [Field(Length = 50, Required = true)]
        public string ID_JED;

        [Field(Length = 100, Required = true)]
        public string NAZWA_JED;

        [Field(Length = 50, Required = true)]
        public string ID_PROD;

        [Field(Length = 100, Required = true)]
        public string NAZWA_PROD;

        /// <summary>
        /// ST_MOB is an int whose attribute sets only Required.
        /// </summary>
        [Field(Required = true)]
        public int ST_MOB;

        /// <summary>
        /// STAN_PP and ID_TYP are the only fields here flagged IsNonExported.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = false, IsNonExported = true)]
        public decimal STAN_PP;

        [Field(Length = 100, Required = false, IsNonExported = true)]
        public string ID_TYP;

        /// <summary>
        /// PRZELICZNIK declares scale 6, against scale 2 for CENA_NETTO and VAT.
        /// </summary>
        [Field(Prec = 19, Scale = 6, Required = true)]
        public decimal PRZELICZNIK;
    }
}
