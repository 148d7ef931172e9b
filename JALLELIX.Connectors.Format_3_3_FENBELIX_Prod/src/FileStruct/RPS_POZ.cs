/*
 * Declares the RPS_POZ item as an int NR_POZ, text identifiers, amounts and a date, each tagged
 * with a Field attribute; every field is required except POLE_1 to POLE_3.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class RPS_POZ
    {
        [Field(Required = true)] public int NR_POZ;
        [Field(Length = 50, Required = true)] public string ID_ASO;
        [Field(Length = 50, Required = true)] public string ID_JED;
        [Field(Length = 50, Required = true)] public string ID_PROD;
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal ILOSC;
        /// <summary>
        /// ILOSC, WART_NETTO and WARTOSC_VAT each have a _BYLO twin declared with the same
        /// precision and scale as the plain field.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)] public decimal ILOSC_BYLO;
        /// <summary>
        /// Prices and values use scale 2, while both quantities use scale 4.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal CENA_NETTO;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WART_NETTO;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WART_NETTO_BYLO;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WARTOSC_VAT;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal WARTOSC_VAT_BYLO;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal CENA_ZAKUPU;
        [Field(Length = 50, Required = true)] public string NR_ZAM;
        [Field(Prec = 19, Scale = 2, Required = true)] public decimal CENA_NETTO_B;
        [Field(Length = 50, Required = true)] public string NR_DOK_KLT;
        [Field(Length = 200, Required = false)] public string POLE_1;
        [Field(Length = 200, Required = false)] public string POLE_2;
        [Field(Length = 200, Required = false)] public string POLE_3;
        /// <summary>
        /// DATA_DOK_KR starts at DateTime.MinValue.
        /// </summary>
        [Field(Required = true)] public DateTime DATA_DOK_KR = DateTime.MinValue;
    }
}
