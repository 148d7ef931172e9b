/*
 * Turns the raw askData list into an ASK_A through JallelixDeserializer, with ASK_NAG as the
 * header type and ASK_POZ as the item type, then copies the header and each item into a new
 * AskType that it returns.
 */
using System.Collections.Generic;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using JALLELIX.Common.Types.Ask;
using JALLELIX.Common.Interfaces;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    public class AskMapper : IAskMapper
    {
        public AskType MapAskFields(List<object> askData)
        {
            ASK_A ask = JallelixDeserializer<ASK_A>.ConvertDataToDocument<ASK_NAG, ASK_POZ>(askData);

            AskType jallelixAsk = new AskType();
            jallelixAsk.Naglowek.IdAsk = ask.Header.ID_ASK;
            jallelixAsk.Naglowek.Data_Od = ask.Header.DATA_OD;
            jallelixAsk.Naglowek.Data_Do = ask.Header.DATA_DO;

            foreach (var askItem in ask.Items)
            {
                var product = new PozycjaType();
                // Every position takes the header's ID_ASK; the item's own ID_ASK field is not
                // read.
                product.Id_Ask = ask.Header.ID_ASK;
                product.SymbolMagazynu = askItem.ID_MAG;
                product.Id_Aso = askItem.ID_ASO;
                product.Id_Kat_Aso = askItem.ID_KAT_ASO;
                product.Zrodlo_Cel = askItem.ZRODLO_CEL;
                // A null name becomes an empty string, which is written back onto the deserialized
                // item as well as onto the position.
                if (askItem.NAZWA == null) askItem.NAZWA = "";
                product.Nazwa = askItem.NAZWA;
               
                jallelixAsk.Pozycje.Add(product);
            }

            return jallelixAsk;
        }
    }
}
