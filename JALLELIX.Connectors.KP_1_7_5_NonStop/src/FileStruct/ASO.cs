using System;
using JALLELIX.Common.Types;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct
{
    /// <summary>
    /// One product row of the ASO file; each public field is one column, with width, precision and
    /// requirement taken from its FieldAttribute.
    /// </summary>
    public class ASO
    {
        /// <summary>
        /// Symbol Artukułu w systemie JALLELIX
        /// </summary>
        [FieldAttribute(IsNonExported = true)]
        public string IdArtukulu;
        /// <summary>
        /// Pole kontrolne na zaimportowanych plikach. Symbol magazynu.
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_MAG;
        /// <summary>
        /// Identyfikator towaru. Symbol asortymentu musi być unikalny zarówno  w obrębie  danych od  Dystrybutora,  ale  jednocześnie  nie  może  kolidować z identyfikatorami ewentualnie posiadanych własnych towarów.
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_ASO;
        /// <summary>
        /// Część sensowna Identyfikatora towaru. Tutaj jako wartość należy podać Symbol Artukułu w systemie JALLELIX
        /// </summary>
        [FieldAttribute(Length = 30, Required = true)]
        public string ID_ASO_CEN;
        /// <summary>
        /// Numer  katalogowy  dostarczonej  całej  partii.  Ważne  dane  przy  zwrotach wybranych  partii  towaru  i  obsługi  gwarancyjnej,  ewentualnie  weryfikacji partii przez systemy posortowania. Tu wstawia się ŚCIŚLE taki sam symbol jak II.4, dlatego ta sama uwaga.
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string NR_FAB;
        /// <summary>
        /// Numer EAN towaru
        /// </summary>
        [FieldAttribute(Length = 14, Required = true)]
        public string EAN;
        /// <summary>
        /// Numer „Polskiej klasyfikacji wyrobu i usług”. Ta wstawiana informacja musi dotyczyć klasyfikacji zgodnej z opublikowanym Rozporządzeniem Rady Ministrów, Dziennik Ustaw nr 88/2003 poz. 854. Zapewnia to niezbędny standard   z punktu widzenia ewentualnych wymagań związanych z podatkowymi rejestrami sprzedaży i zakupów
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string PKWIU;
        /// <summary>
        /// Pełna nazwa towaru bez użycia polskich znaków diakrytycznych lub stosując kodowanie 8-bitowe
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string NAZWA;
        /// <summary>
        /// Skrócona nazwa towaru bez użycia polskich znaków diakrytycznych lub stosując kodowanie 8-bitowe
        /// </summary>
        [FieldAttribute(Length = 50, Required = true)]
        public string SKROT;
        /// <summary>
        /// Wstawiana wielkość to cena brutto wynikająca z cennika Dystrybutora dotycząca   standardowej  (położonej  na  samym  górnym  poziomie)  jednostki miary określonej w polu II.3.
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_BRUTTO;
        /// <summary>
        /// Wstawiana wielkość to cena netto wynikająca z cennika Dystrybutora dotycząca   standardowej  (położonej  na  samym  górnym  poziomie)  jednostki miary określonej w polu II.3.
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_NETTO;
        /// <summary>
        /// Wstawiana wielkość to cena zakupu netto wynikająca z cennika Dystrybutora dotycząca   standardowej  (położonej  na  samym  górnym  poziomie)  jednostki miary określonej w polu II.3.
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal CENA_ZAKUPU;
        /// <summary>
        /// Required integer column with no stated range.
        /// </summary>
        [FieldAttribute(Required = true)]
        public int CENA_ST;
        /// <summary>
        /// Rabat  dla  danej  pozycji  prezentowany  Klientowi.  Proszę  uważać  na ograniczoną  liczbę  miejsc  znaczących.  W  wyjątkowo  rzadkich  przypadkach może wymagać rozszerzenia.
        /// </summary>
        [FieldAttribute(Prec = 5, Scale = 2, Required = false)]
        public decimal RABAT;
        /// <summary>
        /// Nieprzekraczalny rabat (np. przedłużona gwarancja, serwis itp.). Proszę uważać na ograniczoną liczbę miejsc znaczących. W wyjątkowo rzadkich przypadkach może wymagać rozszerzenia.
        /// </summary>
        [FieldAttribute(Prec = 5, Scale = 2, Required = false)]
        public decimal RABAT_MAX;
        /// <summary>
        /// Optional VAT rate column; Prec 5 Scale 2 caps it at 999.99.
        /// </summary>
        [FieldAttribute(Prec = 5, Scale = 2, Required = false)]
        public decimal VAT;
        /// <summary>
        /// Parametr oznaczający, czy przedstawiony towar podlega opodatkowaniu (w rozumieniu „Ustawy o podatku VAT”)
        /// </summary>
        [FieldAttribute(Required = true)]
        public int VAT_ZW;
        /// <summary>
        /// Symbol „standardowej” jednostki miary. Poziom tej jednostki miary ma   u   Dystrybutora   indeks   przyporządkowania   =   1).   Oznacza   to „standardową” jednostkę miary, w której podano cenę i ewentualną ilość.
        /// </summary>
        [FieldAttribute(Length = 20, Required = true)]
        public string ID_JED;
        /// <summary>
        /// Optional unit column next to the required ID_JED.
        /// </summary>
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_JED_DOM;
        /// <summary>
        /// Required producer column, 25 characters wide.
        /// </summary>
        [FieldAttribute(Length = 25, Required = true)]
        public string ID_PROD;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_FAB;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_KAT;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_BRAND;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_ODMIANA;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_ST_ASO;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_GC_ASO;
        [FieldAttribute(Length = 20, Required = false)]
        public string ID_GR_ASO;
        [FieldAttribute(Length = 30, Required = false)]
        public string ID_GRX_ASO;
        /// <summary>
        /// Optional integer flag column; int fields cannot be null, so an unset value goes out as
        /// 0.
        /// </summary>
        [FieldAttribute(Required = false)]
        public int WSK_PRM;
        [FieldAttribute(Required = true)]
        public int ST_MOB;
        /// <summary>
        /// MapperSMG copies this value into the SMG STAN column, so SMG stock rows follow it.
        /// </summary>
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal STAN_PP;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal STAN;
        [FieldAttribute(Prec = 19, Scale = 2, Required = true)]
        public decimal PRZELICZNIK;
        /// <summary>
        /// Exported with both date and time because DateWithTime is set.
        /// </summary>
        [FieldAttribute(Required = true, DateWithTime = true)]
        public DateTime DATA_STANU;

        /// <summary>
        /// Required integer column; unset it goes out as 0.
        /// </summary>
        [FieldAttribute(Required = true)]
        public int WSK_DOMYSLNY;

        
    }
}
