using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    /// <summary>
    /// Warehouse row of the MAG file, describing the distributor itself.
    /// </summary>
    public class MAG
    {
        /// <summary>
        /// Symbol magazynu w bazie KP JALLELIX
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_MAG; 
        /// <summary>
        /// Dystrybutor  na  życzenie  w  danym  dniu  może  udostępnić  różnym grupom  klientów  odmienne  zasoby  asortymentowe.  Typowym  przykładem   tego,   co   wyżej   zasygnalizowano  jest   sytuacja,   gdyprojektowanie i zasilanie cennika elektronicznego jest prowadzone poza tym systemem informatycznym, na którym znajduje się JALLELIX. Dlatego musi zaistnieć w JALLELIX jakiś sposób określania kto do czego ma prawo wglądu. Ten element opisujący dystrybutora właśnie tym się zajmuje –nadaje odpowiedni symbol.
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_DYST;
        /// <summary>
        /// Required 50-character column.
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string KODOWANIE;
        /// <summary>
        /// NIP dystrybutora.
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string NIP;
        /// <summary>
        /// Pełna nazwa firmy z usunięciem wszystkich polskich znaków diakrytycznych lub stosując kodowanie 8-bitowe
        /// </summary>
        [FieldAttribute(Length = 100, Required = true)]
        public string NAZWA;
        /// <summary>
        /// Skrócona nazwa firmy z usunięciem wszystkich polskich znaków diakrytycznych lub stosując kodowanie 8-bitowe
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string SKROT;
        /// <summary>
        /// Adres pocztowy dystrybutora
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string MIASTO;
        /// <summary>
        /// Adres pocztowy dystrybutora
        /// </summary>
        [FieldAttribute(Length = 5, Required = true)]
        public string KOD;
        /// <summary>
        /// Adres pocztowy dystrybutora
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string ULICA;
        /// <summary>
        /// Adres pocztowy dystrybutora
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string NR_LOK;
        /// <summary>
        /// telefon kontaktowy
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string TEL;
        /// <summary>
        /// telefon kontaktowy
        /// </summary>
        [FieldAttribute(Length = 20, Required = false)]
        public string FAX;
        /// <summary>
        /// Optional, like FAX.
        /// </summary>
        [FieldAttribute(Length = 50, Required = false)]
        public string EMAIL; 
    }
}
