/*
 * Converts a raw row list into an AskType: the rows are first assembled into an ASK_A with one
 * header and its items, then the header id and dates go to ask.Naglowek and each item becomes one
 * PozycjaType in ask.Pozycje, in item order.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Ask;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    public class AskMapper : IAskMapper
    {
        public AskType MapAskFields(List<object> askData)
        {
            ASK_A askDocument = JallelixDeserializer<ASK_A>.ConvertDataToDocument<ASK_NAG, ASK_POZ>(askData);

            AskType ask = new AskType();

            ask.Naglowek.IdAsk = askDocument.Header.ID_ASK;
            ask.Naglowek.Data_Od = askDocument.Header.DATA_OD;
            ask.Naglowek.Data_Do = askDocument.Header.DATA_DO;

            foreach (ASK_POZ item in askDocument.Items)
            {
                PozycjaType pozycja = new PozycjaType();
                // Each position takes its id from the header, not from the item's own ID_ASK.
                pozycja.Id_Ask = askDocument.Header.ID_ASK;
                pozycja.SymbolMagazynu = item.ID_MAG;
                pozycja.Id_Aso = item.ID_ASO;
                pozycja.Id_Kat_Aso = item.ID_KAT_ASO;
                pozycja.Zrodlo_Cel = item.ZRODLO_CEL;
                // Nazwa is never null in the result, and the deserialized item is also changed in
                // place.
                if (item.NAZWA == null)
                {
                    item.NAZWA = "";
                }
                pozycja.Nazwa = item.NAZWA;
                ask.Pozycje.Add(pozycja);
            }
            return ask;
        }
    }
}
