/*
 * Declares the RPS_NAG header as Field-tagged public fields. It has required text identifiers and
 * dates, plus an optional ID_RODZ_SPRZ and three optional POLE text fields of up to 200
 * characters.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class RPS_NAG
    {
        [Field(Length = 3, Required = true)] public string ID_TYP;
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string NR_DOKUMENTU;
        [Field(Length = 3, Required = true)] public string ID_WALUTA;
        [Field(Length = 50, Required = true)] public string ID_KLT;
        [Field(Length = 50, Required = true)] public string NR_DOK_KR;
        [Field(Length = 3, Required = false)] public string ID_RODZ_SPRZ;
        [Field(Length = 200, Required = false)] public string POLE_1;
        [Field(Length = 200, Required = false)] public string POLE_2;
        [Field(Length = 200, Required = false)] public string POLE_3;
        /// <summary>
        /// All three dates are required and start at DateTime.MinValue, so a header built without
        /// setting them still carries that value.
        /// </summary>
        [Field(Required = true)] public DateTime DATA_WYST = DateTime.MinValue;
        [Field(Required = true)] public DateTime DATA_SPRZ = DateTime.MinValue;
        [Field(Required = true)] public DateTime DATA_DOK_KR = DateTime.MinValue;
    }
}
