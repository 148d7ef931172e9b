/*
 * Converts one received order, given as a list of raw objects, into a ZamowienieType.
 * JallelixDeserializer first builds a ZAM with a header and items. The header fields are then
 * copied, with net-based calculation and the customer order type fixed, and each item is copied in
 * order. long.Parse on ID_KLT and on each ID_ASO throws on a null or non-numeric value, which ends
 * the mapping.
 */
using System;
using System.Collections.Generic;

using JALLELIX.Common.Types;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Connectors.KP_1_7_5_NonStop.FileStruct;

namespace JALLELIX.Connectors.KP_1_7_5_NonStop.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {
       public ZamowienieType MapOrderFields(List<object> orderData) 
        {
            ZAM zam = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);
            ZamowienieType zamowienie = new ZamowienieType();
            zamowienie.Naglowek.IdKontrahenta = long.Parse(zam.Header.ID_KLT);
            zamowienie.Naglowek.ObliczanieOd = ObliczanieType.OdNetto;
            zamowienie.Naglowek.TypZamowienia = TypZamowieniaType.OdOdbiorcy;
            zamowienie.Naglowek.Data = zam.Header.DATA_ZAM;
            zamowienie.Naglowek.DataRealizacji = zam.Header.DATA_DOST;
            zamowienie.Naglowek.Numer = zam.Header.NR_ZAM;
            // NR_ZAM fills both Numer and NumerKlienta.
            zamowienie.Naglowek.NumerKlienta = zam.Header.NR_ZAM;
            // Joined with one space. Concatenation treats null as empty, so a missing IMIE and
            // NAZWISKO give a single space.
            zamowienie.Naglowek.InformacjeDodatkowe = zam.Header.IMIE + " " + zam.Header.NAZWISKO;
            // A missing employee id becomes 0. A non-numeric one is logged and leaves
            // IdPracownika at its default.
            if (zam.Header.ID_PRAC == null) zam.Header.ID_PRAC = "0";
            try
            {
                zamowienie.Naglowek.IdPracownika = Int32.Parse(zam.Header.ID_PRAC);
            }
            catch (FormatException)
            {
                // Only FormatException is caught. An ID_PRAC too large for Int32 throws
                // OverflowException out of the method.
                String err = string.Format("Błąd ID_PRAC, wymagana wartość numeryczna.");
                JallelixLogger.Info(err);
            }
            zamowienie.Naglowek.Uwagi = zam.Header.UWAGI;
            foreach (ZAM_POZ item in zam.Items)
            {
                PozycjaType poz = new PozycjaType();
                // IdArtykulu is parsed as a long, and the name, unit and quantity are copied
                // unchanged.
                poz.IdArtykulu = long.Parse(item.ID_ASO);
                poz.NazwaArtykulu = item.NAZWA;
                poz.IdJednostki = item.ID_JED;
                poz.Ilosc = item.ILOSC;

                zamowienie.Pozycje.Add(poz);
            }
            return zamowienie;
        }
    }
}
