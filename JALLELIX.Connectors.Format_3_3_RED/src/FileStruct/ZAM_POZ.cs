/*
 * Declares an item record of eight public fields with no Field attributes, unlike most record
 * types here.
 */
namespace JALLELIX.Connectors.Format_3_3_RED.FileStruct
{
    public class ZAM_POZ
    {
        public int NR_POZ;

        public string ID_ASO;

        public string EAN;
        
        public string NAZWA;

        public decimal ILOSC_SZT;

        public decimal ILOSC;

        public string ID_JED;

        public decimal RABAT;
    }
}
