/*
 * Turns incoming order data into a ZamowienieType order. The rows are first deserialized into a
 * ZAM document with a header and items. Header fields are then copied across, and each item
 * becomes one position. The call throws, and returns nothing, if the customer id or any article id
 * is not numeric, since both go through long.Parse.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FileStruct;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_1_0_SELLEBEX_DUET.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {
        #region IOrderMapper Members



        public ZamowienieType MapOrderFields(List<object> orderData)
        {
            ZAM input = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);

            ZamowienieType orderType = new ZamowienieType();

            orderType.Naglowek.IdKontrahenta = long.Parse(input.Header.ID_KLT);
            // Orders are always created as sales orders calculated from gross prices.
            orderType.Naglowek.ObliczanieOd = ObliczanieType.Brutto;
            orderType.Naglowek.TypZamowienia = TypZamowieniaType.Sprzedazy;
            orderType.Naglowek.Data = input.Header.DATA_ZAM;
            orderType.Naglowek.DataRealizacji = input.Header.DATA_DOST;
            orderType.Naglowek.Numer = input.Header.NR_ZAM;
            // NR_ZAM fills both the order number and the customer's order number.
            orderType.Naglowek.NumerKlienta = input.Header.NR_ZAM;
            orderType.Naglowek.InformacjeDodatkowe = input.Header.IMIE + " " + input.Header.NAZWISKO;
            // For three specific ZRODLO_CEL values, that value plus a space is put in front of the
            // joined first and last name. With first name A and last name B this gives "<value> A
            // B".
            if (input.Header.ZRODLO_CEL == "STRAUSS")
                orderType.Naglowek.InformacjeDodatkowe = "STRAUSS " + orderType.Naglowek.InformacjeDodatkowe;
            if (input.Header.ZRODLO_CEL == "HERBAPOL")
                orderType.Naglowek.InformacjeDodatkowe = "HERBAPOL " + orderType.Naglowek.InformacjeDodatkowe;
            if (input.Header.ZRODLO_CEL == "OSHEE")
                orderType.Naglowek.InformacjeDodatkowe = "OSHEE " + orderType.Naglowek.InformacjeDodatkowe;

            orderType.Naglowek.IdPracownika = 22;
            if (input.Header.ID_PRAC == null)
                input.Header.ID_PRAC = "0";
            input.Header.ID_PRAC = "22";
            try
            {
                orderType.Naglowek.IdPracownika = int.Parse(input.Header.ID_PRAC);
            }
            catch (FormatException)
            {
                string errorMessage = string.Format("Błąd ID_PRAC, wymagana wartość numeryczna.");
            }

            orderType.Naglowek.Uwagi = input.Header.UWAGI;

            // Each item's article id is parsed to long. Name, unit and quantity are copied
            // unchanged, and positions keep the input order.
            foreach (ZAM_POZ item in input.Items)
            {
                PozycjaType pozycjaType = new PozycjaType();
                pozycjaType.IdArtykulu = long.Parse(item.ID_ASO);
                pozycjaType.NazwaArtykulu = item.NAZWA;
                pozycjaType.IdJednostki = item.ID_JED;
                pozycjaType.Ilosc = item.ILOSC;

                orderType.Pozycje.Add(pozycjaType);
            }

            return orderType;
        }



        #endregion
    }
}
