/*
 * Flat ASO record. Each field's Field attribute gives a text length or a decimal precision and
 * scale, and says whether the field is required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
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
        /// <summary>
        /// VAT is the only exported decimal here that is not required.
        /// </summary>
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
        /// ST_MOB carries only Required, with no length or precision.
        /// </summary>
        [Field(Required = true)]
        public int ST_MOB;
        /// <summary>
        /// STAN_PP and ID_TYP are the only fields flagged IsNonExported. Together with VAT they are
        /// the only fields not required.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = false, IsNonExported = true)]
        public decimal STAN_PP;
        [Field(Length = 100, Required = false, IsNonExported = true)]
        public string ID_TYP;
        /// <summary>
        /// PRZELICZNIK keeps six decimal places, while every other decimal here has a scale of 2.
        /// </summary>
        [Field(Prec = 19, Scale = 6, Required = true)]
        public decimal PRZELICZNIK;
    }
}
