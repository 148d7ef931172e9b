using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    /// <summary>
    /// Customer row with the same columns and widths as KLT; both layouts must be edited together.
    /// </summary>
    public class KLT2
    {
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        /// <summary>
        /// Symbol klienta nadany przez Dystrybutora.
        /// </summary>
        [FieldAttribute(Length = 25, Required = true)]
        public string ID_KLT;
        /// <summary>
        /// Identyfikator płatnika. Jeżeli „własny”  to  właściwy  symbol  Klienta,  jeżeli  ma  nadrzędnego płatnika to wstawia ten właśnie drugi, „cudzy” symbol.
        /// </summary>
        [FieldAttribute(Length = 25, Required = true)]
        public string ID_PLT;
        /// <summary>
        /// Required 25-character column.
        /// </summary>
        [FieldAttribute(Length = 25, Required = true)]
        public string ID_PRAC;
        [FieldAttribute(Length = 100, Required = true)]
        public string NAZWA;
        [FieldAttribute(Length = 30, Required = true)]
        public string SKROT;
        [FieldAttribute(Length = 25, Required = true)]
        public string ID_W;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_P;
        [FieldAttribute(Length = 30, Required = true)]
        public string MIASTO;
        /// <summary>
        /// Five characters, so a postal code fits only without a separator.
        /// </summary>
        [FieldAttribute(Length = 5, Required = true)]
        public string KOD;
        [FieldAttribute(Length = 25, Required = true)]
        public string ULICA;
        [FieldAttribute(Length = 10, Required = true)]
        public string NR_LOK;
        /// <summary>
        /// Ten characters, so a tax number fits only without dashes.
        /// </summary>
        [FieldAttribute(Length = 10, Required = true)]
        public string NIP;
        [FieldAttribute(Length = 20, Required = true)]
        public string TEL;
        [FieldAttribute(Length = 20, Required = true)]
        public string KOM;
        [FieldAttribute(Length = 20, Required = true)]
        public string FAX;
        [FieldAttribute(Length = 50, Required = true)]
        public string EMAIL;
        /// <summary>
        /// Rabat procentowy dla klienta.
        /// </summary>
        [FieldAttribute(Prec = 5, Scale = 2, Required = true)]
        public decimal RABAT;
        /// <summary>
        /// Symbol formy płatności wykorzystywanej w systemie JALLELIX. Przesunięcie  terminu płatności  czyni  się  na  poziomie  konfiguracji programu JALLELIX i tam także instrukcje na temat przewidzianych działań.
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_FOR_PLT;
        /// <summary>
        /// Okres respektowany  przy  opracowywaniu  zamówienia  od  daty wystawienia do daty przewidzianej płatności.
        /// </summary>
        [FieldAttribute(Required = true)]
        public int TER_PLT;
        /// <summary>
        /// Opcjonalny parametr decydujący o tym, jaki cennik elektroniczny  ma  zostać wykorzystany dla danego klienta. Bez jawnego podania odpowiednie informacje będą pobierane z definicji ogólnej w JALLELIX.
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_CENNIK;

        [FieldAttribute(Length = 30, Required = true)]
        public string ID_GC_KLT;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_GL_KLT;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_GR_KLT;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_GRX_KLT;
        /// <summary>
        /// Przyznany  limit  kredytowy.  Jeżeli  NIE  zasilający  JALLELIX  sam przedstawia kwestie ewentualnej wartości przeterminowanej, to z puntu widzenia programu traktowane będzie tak jakby NIE podano limitu (stąd traktowanie jako „bez ograniczeń”).
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal LIM_KRED;
        /// <summary>
        /// Required decimal column, 19 digits with 2 after the point.
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal SALDO_PLT;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal LIM_PRZET;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal SALDO_PRZET;
        /// <summary>
        /// Required integer flag column; unset it goes out as 0.
        /// </summary>
        [FieldAttribute(Required = true)]
        public int WSK_BLOK;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_TYP_KLT;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_KAT_KLT;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_SIEC;
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_POW;
        /// <summary>
        /// The only optional column in this layout.
        /// </summary>
        [FieldAttribute(Length = 30, Required = false)]
        public string ID_ST_KLT;
        [FieldAttribute(Required = true)]
        public int ST_MOB;
        [FieldAttribute(Required = true)]
        public int WSK_DOMYSLNY;
    }
}
