/*
 * Defines the RPS document shape from three parts: an RPS_NAG header, a list of RPS_POZ items and
 * an RPS_SUM block. All three are created with the RPS instance, so none starts null. Every field
 * in the three classes carries a Field attribute.
 */
using JALLELIX.Common.Types;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FileStruct
{
    public class RPS
    {
        public RPS_NAG Header = new RPS_NAG();
        public List<RPS_POZ> Items = new List<RPS_POZ>();
        public RPS_SUM Sum = new RPS_SUM();
    }

    public class RPS_NAG
    {
        /// <summary>
        /// ID_TYP and ID_WALUTA allow at most three characters.
        /// </summary>
        [Field(Length = 3, Required = true)]
        public string ID_TYP;
        [Field(Length = 50, Required = true)]
        public string ID_MAG;
        [Field(Length = 50, Required = true)]
        public string NR_DOKUMENTU;
        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;
        [Field(Length = 50, Required = true)]
        public string ID_KLT;
        [Field(Length = 50, Required = true)]
        public string NR_DOK_KR;
        /// <summary>
        /// DATA_WYST, DATA_SPRZ and DATA_DOK_KR are required dates. ID_RODZ_SPRZ is the only
        /// optional header field apart from the POLE_ fields.
        /// </summary>
        [Field(Required = true)]
        public DateTime DATA_WYST;
        [Field(Required = true)]
        public DateTime DATA_SPRZ;
        [Field(Length = 3, Required = false)]
        public string ID_RODZ_SPRZ;
        [Field(Required = true)]
        public DateTime DATA_DOK_KR;
        /// <summary>
        /// POLE_1 to POLE_3 are optional text of up to 200 characters, and the item class repeats
        /// them with the same attributes.
        /// </summary>
        [Field(Length = 200, Required = false)]
        public string POLE_1;
        [Field(Length = 200, Required = false)]
        public string POLE_2;
        [Field(Length = 200, Required = false)]
        public string POLE_3;
    }

    public class RPS_POZ
    {
        /// <summary>
        /// NR_POZ is a required int, and its attribute gives no range.
        /// </summary>
        [Field(Required = true)]
        public int NR_POZ;
        [Field(Length = 50, Required = true)]
        public string ID_ASO;
        [Field(Length = 50, Required = true)]
        public string ID_JED;
        [Field(Length = 50, Required = true)]
        public string ID_PROD;
        /// <summary>
        /// Quantities keep four decimal places and money values two. ILOSC, WART_NETTO and
        /// WARTOSC_VAT each have a matching _BYLO field with the same precision and scale.
        /// </summary>
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC;
        [Field(Prec = 19, Scale = 4, Required = true)]
        public decimal ILOSC_BYLO;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_NETTO_BYLO;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WARTOSC_VAT;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal WARTOSC_VAT_BYLO;
        /// <summary>
        /// Every item field except POLE_1 to POLE_3 is required, including CENA_ZAKUPU, NR_ZAM and
        /// NR_DOK_KLT.
        /// </summary>
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_ZAKUPU;
        [Field(Length = 50, Required = true)]
        public string NR_ZAM;
        [Field(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO_B;
        [Field(Length = 50, Required = true)]
        public string NR_DOK_KLT;
        /// <summary>
        /// The item has its own DATA_DOK_KR, separate from the one in the header.
        /// </summary>
        [Field(Required = true)]
        public DateTime DATA_DOK_KR;
        [Field(Length = 200, Required = false)]
        public string POLE_1;
        [Field(Length = 200, Required = false)]
        public string POLE_2;
        [Field(Length = 200, Required = false)]
        public string POLE_3;
    }

    public class RPS_SUM
    {
        /// <summary>
        /// RODZ_DATA is required text of up to ten characters, set together with the required range
        /// from DATA_OD to DATA_DO.
        /// </summary>
        [Field(Length = 10, Required = true)]
        public string RODZ_DATA;
        [Field(Required = true)]
        public DateTime DATA_OD;
        [Field(Required = true)]
        public DateTime DATA_DO;
    }
}
