/*
 * Declares three flat records, KLT, MAG and PRA, whose public string fields carry Field lengths
 * and required flags; KLT also has a required int ST_MOB.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct
{
    /// <summary>
    /// KLT allows 50 characters for ID_MAG, more than MAG (30) or PRA (20), and every one of its
    /// fields is required.
    /// </summary>
    public class KLT
    {
        [Field(Length = 50, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string ID_KLT;
        [Field(Length = 50, Required = true)] public string ID_PLT;
        [Field(Length = 100, Required = true)] public string NAZWA;
        [Field(Length = 100, Required = true)] public string SKROT;
        [Field(Length = 2, Required = true)] public string ID_KRAJ;
        [Field(Length = 100, Required = true)] public string MIASTO;
        [Field(Length = 10, Required = true)] public string KOD;
        [Field(Length = 100, Required = true)] public string ULICA;
        [Field(Length = 10, Required = true)] public string NR_LOK;
        [Field(Length = 15, Required = true)] public string NIP;
        [Field(Required = true)] public int ST_MOB;
    }

    /// <summary>
    /// In MAG only FAX and EMAIL are optional. KOD is limited to 5 characters here against 10 in
    /// KLT, and NIP to 20 against 15.
    /// </summary>
    public class MAG
    {
        [Field(Length = 30, Required = true)] public string ID_MAG;
        [Field(Length = 30, Required = true)] public string ID_DYST;
        [Field(Length = 50, Required = true)] public string KODOWANIE;
        [Field(Length = 20, Required = true)] public string NIP;
        [Field(Length = 100, Required = true)] public string NAZWA;
        [Field(Length = 50, Required = true)] public string SKROT;
        [Field(Length = 50, Required = true)] public string MIASTO;
        [Field(Length = 5, Required = true)] public string KOD;
        [Field(Length = 50, Required = true)] public string ULICA;
        [Field(Length = 20, Required = true)] public string NR_LOK;
        [Field(Length = 20, Required = true)] public string TEL;
        [Field(Length = 20, Required = false)] public string FAX;
        [Field(Length = 50, Required = false)] public string EMAIL;
    }

    /// <summary>
    /// PRA requires ID_PRAC, ID_MAG, NAZWISKO and IMIE, while TEL and EMAIL may be left out; those
    /// two have the same lengths as in MAG.
    /// </summary>
    public class PRA
    {
        [Field(Length = 20, Required = true)] public string ID_PRAC;
        [Field(Length = 20, Required = true)] public string ID_MAG;
        [Field(Length = 50, Required = true)] public string NAZWISKO;
        [Field(Length = 50, Required = true)] public string IMIE;
        [Field(Length = 20, Required = false)] public string TEL;
        [Field(Length = 50, Required = false)] public string EMAIL;
    }
}
