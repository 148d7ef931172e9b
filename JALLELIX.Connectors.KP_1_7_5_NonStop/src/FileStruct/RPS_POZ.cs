/*
 * One position of an RPS document: article identifiers, quantities, net prices and values, VAT
 * values, purchase price, order numbers and discount, with every field marked required.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class RPS_POZ
    {
        /// <summary>
        /// This is an int, so its FieldAttribute sets no Length.
        /// </summary>
        [FieldAttribute(Required = true)]
        public int LP_ASO;
        [FieldAttribute(Length = 50, Required = true)]
        public string ZRODLO_CEL;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_ASO;
        [FieldAttribute(Length = 20, Required = true)]
        public string NR_FAB;
        [FieldAttribute(Length = 14, Required = true)]
        public string EAN;
        /// <summary>
        /// Length 10 here, while ASO, ASJ and SMG allow 20 or 30 for ID_JED, so unit symbols from
        /// those records can be longer than this field allows.
        /// </summary>
        [FieldAttribute(Length = 10, Required = true)]
        public string ID_JED;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal ILOSC;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal ILOSC_BYLO;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO_BYLO;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal WARTOSC_VAT;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal WARTOSC_VAT_BYLO;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_ZAKUPU;
        [FieldAttribute(Length = 30, Required = true)]
        public string NR_ZAM;
        [FieldAttribute(Length = 30, Required = true)]
        public string NR_ZAM_DYST;

        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO_B;
        /// <summary>
        /// Prec 5 with Scale 2 is much narrower than the Prec 19 amounts above, and matches the
        /// RABAT fields in ASO and KLT.
        /// </summary>
        [FieldAttribute(Prec = 5, Scale = 2, Required = true)]
        public decimal RABAT;
    }
}
