/*
 * Converts raw ask data into an AskType: JallelixDeserializer first builds an ASK_A, with ASK_NAG
 * as the header and ASK_POZ as the items. The header id and date range are then copied, and each
 * item becomes one PozycjaType in list order.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Ask;
using JALLELIX.Connectors.Format_6_0.FileStruct;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_6_0.FieldMappers
{
    public class AskMapper : IAskMapper
    {
        public AskType MapAskFields(List<Object> askData)
        {
            ASK_A ask = JallelixDeserializer<ASK_A>.ConvertDataToDocument<ASK_NAG, ASK_POZ>(askData);
            AskType askObject = new AskType();

            askObject.Naglowek.IdAsk = ask.Header.ID_ASK;
            askObject.Naglowek.Data_Od = ask.Header.DATA_OD;
            askObject.Naglowek.Data_Do = ask.Header.DATA_DO;

            foreach (ASK_POZ item in ask.Items)
            {
                PozycjaType pozycja = new PozycjaType();
                // Each position takes its id from the header, so all positions in one result share
                // Id_Ask.
                pozycja.Id_Ask = ask.Header.ID_ASK;
                pozycja.SymbolMagazynu = item.ID_MAG;
                pozycja.Id_Aso = item.ID_ASO;
                pozycja.Id_Kat_Aso = item.ID_KAT_ASO;
                pozycja.Zrodlo_Cel = item.ZRODLO_CEL;

                // A null NAZWA is replaced with an empty string in the deserialized item as well,
                // so Nazwa is never null.
                item.NAZWA = item.NAZWA ?? "";
                pozycja.Nazwa = item.NAZWA;
                askObject.Pozycje.Add(pozycja);
            }
            return askObject;
        }
        
    }
}
