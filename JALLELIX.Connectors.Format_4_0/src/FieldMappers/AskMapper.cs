/*
 * Converts raw ask data into an AskType. JallelixDeserializer first builds an ASK_A document with
 * an ASK_NAG header and ASK_POZ items. The header's ID and date range are copied to Naglowek, and
 * each item becomes one PozycjaType added to Pozycje in source order.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Ask;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class AskMapper : IAskMapper
    {
        public AskType MapAskFields(List<object> askData)
        {
            var d = JallelixDeserializer<ASK_A>.ConvertDataToDocument<ASK_NAG, ASK_POZ>(askData);

            var ask = new AskType();
            ask.Naglowek.IdAsk = d.Header.ID_ASK;
            ask.Naglowek.Data_Od = d.Header.DATA_OD;
            ask.Naglowek.Data_Do = d.Header.DATA_DO;
            foreach (var askPozycja in d.Items)
            {
                // Each position takes Id_Ask from the header, not from the item's own ID_ASK, and
                // a null NAZWA is stored as an empty string.
                var poz = new PozycjaType
                {
                    Id_Ask = d.Header.ID_ASK,
                    SymbolMagazynu = askPozycja.ID_MAG,
                    Id_Aso = askPozycja.ID_ASO,
                    Id_Kat_Aso = askPozycja.ID_KAT_ASO,
                    Zrodlo_Cel = askPozycja.ZRODLO_CEL,
                    Nazwa = askPozycja.NAZWA ?? ""
                };
                ask.Pozycje.Add(poz);
            }
            return ask;
        }
    }
}
