/*
 * Declares the ASL record: four required text fields with Field lengths of 50 or 30, and a
 * required decimal MNOZNIK declared with precision 19 and scale 8.
 */
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    public class ASL
    {
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string ID_ASO;
        [Field(Length = 50, Required = true)] public string ID_JED;
        [Field(Length = 30, Required = true)] public string EAN;
        [Field(Prec = 19, Scale = 8, Required = true)] public decimal MNOZNIK;
    }
}
