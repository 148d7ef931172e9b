/*
 * Declares a header record of thirteen fields: the first nine are required, and ID_RODZ_SPRZ and
 * POLE_1 to POLE_3 are optional.
 */
using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class RPS_NAG
    {
        [Field(Length = 3, Required = true)]
        public string ID_TYP;

        [Field(Length = 50, Required = true)]
        public string ID_MAG;

        [Field(Length = 50, Required = true)]
        public string NR_DOKUMENTU;

        [Field(Length = 3, Required = true)]
        public string ID_WALUTA;

        /// <summary>
        /// DATA_WYST, DATA_SPRZ and DATA_DOK_KR are dates whose attributes set only Required.
        /// </summary>
        [Field(Required = true)]
        public DateTime DATA_WYST;

        [Field(Required = true)]
        public DateTime DATA_SPRZ;

        [Field(Length = 50, Required = true)]
        public string ID_KLT;

        [Field(Length = 50, Required = true)]
        public string NR_DOK_KR;

        [Field(Required = true)]
        public DateTime DATA_DOK_KR;
        
        [Field(Length = 3, Required = false)]
        public string ID_RODZ_SPRZ;
        
        /// <summary>
        /// POLE_1 to POLE_3 declare length 200, the same as the matching fields of RPS_POZ.
        /// </summary>
        [Field(Length = 200, Required = false)]
        public string POLE_1;
        
        [Field(Length = 200, Required = false)]
        public string POLE_2;
        
        [Field(Length = 200, Required = false)]
        public string POLE_3;
    }
}
