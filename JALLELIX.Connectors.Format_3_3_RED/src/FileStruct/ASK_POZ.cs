/*
 * Holds six plain string fields; AskMapper copies all of them except ID_ASK.
 */
namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ASK_POZ
    {
        public string ID_ASK;
        public string ID_MAG;
        public string ID_ASO;
        public string ID_KAT_ASO;
        public string ZRODLO_CEL;
        public string NAZWA;
    }
}
