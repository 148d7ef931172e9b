/*
 * Declares the ASO record as public fields. Each is tagged with a Field attribute that gives a
 * text length or a decimal precision and scale, and whether the value is required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class ASO
    {
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string ID_ASO;
        [Field(Length = 50, Required = true)] public string NR_FAB;
        [Field(Length = 30, Required = true)] public string EAN;
        [Field(Length = 100, Required = true)] public string NAZWA;
        [Field(Length = 100, Required = true)] public string SKROT;
        [Field(Length = 3, Required = true)] public string ID_WALUTA;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal CENA_NETTO;
        /// <summary>
        /// Apart from STAN_PP and ID_TYP, VAT is the only optional value in the record.
        /// </summary>
        [Field(Prec = 5, Scale = 2, Required = false)] public decimal VAT;
        [Field(Length = 50, Required = true)] public string ID_JED;
        [Field(Length = 100, Required = true)] public string NAZWA_JED;
        [Field(Length = 50, Required = true)] public string ID_PROD;
        [Field(Length = 100, Required = true)] public string NAZWA_PROD;
        /// <summary>
        /// ST_MOB is an int with no length or precision, only the required flag.
        /// </summary>
        [Field(Required = true)] public int ST_MOB;
        /// <summary>
        /// STAN_PP and ID_TYP are the two fields flagged IsNonExported, and both are optional.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = false, IsNonExported = true)] public decimal STAN_PP;
        [Field(Length = 100, Required = false, IsNonExported = true)] public string ID_TYP;
        [Field(Prec = 19, Scale = 6, Required = true)] public decimal PRZELICZNIK;
    }
}
