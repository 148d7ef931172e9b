/*
 * Header of an RPS document: identifiers, three dates, gross and paid amounts, the client and a
 * further document reference, each field constrained by its FieldAttribute.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    public class RPS_NAG
    {
        /// <summary>
        /// Held as a string of at most 5 characters, not as a number.
        /// </summary>
        [FieldAttribute(Length = 5, Required = true)]
        public string LP_RAP;
        [FieldAttribute(Length = 3, Required = true)]
        public string ID_TYP;
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        [FieldAttribute(Length = 20, Required = true)]
        public string NR_DOKUMENTU;
      /// <summary>
      /// The date fields start as DateTime.MinValue and, unlike ASO.DATA_STANU, carry no
      /// DateWithTime flag.
      /// </summary>
      [FieldAttribute(Required =true)]
        public DateTime DATA_WYST = new DateTime();
      [FieldAttribute(Required = true)]
      public DateTime DATA_SPRZ = new DateTime();
      [FieldAttribute(Required = true)]
      public DateTime TERM_PLT = new DateTime();
      [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_BRUTTO;
            [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal WART_ZAPL;
            /// <summary>
            /// Length 25, the same as the ID_KLT field in KLT.
            /// </summary>
            [FieldAttribute(Length = 25, Required = true)]
        public string ID_KLT;
        [FieldAttribute(Length = 30, Required = true)]
        public string NR_DOK_KR;
        [FieldAttribute(Length = 30, Required = true)]
        public string NR_FORMAT_KR;
        [FieldAttribute(Required = true)]
        public DateTime DATA_DOK_KR = new DateTime();
    }
}
