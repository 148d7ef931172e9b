/*
 * Turns the raw objects of an incoming ZAM file into a ZamowienieType: the header is copied with
 * netto calculation and a plain order type fixed, and each ZAM line becomes a position with
 * article id, name, unit and quantity. Customer and article ids are parsed as invariant-culture
 * longs, so a non-numeric id throws and stops the conversion.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using System;
using System.Collections.Generic;
using System.Globalization;
using JALLELIX.Connectors.Format_3_4_VELVENIX.FileStruct;

namespace JALLELIX.Connectors.Format_3_4_VELVENIX.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {

        public ZamowienieType MapOrderFields(List<Object> orderData)
        {
            ZAM zamItem = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);

            ZamowienieType zamowienie = new ZamowienieType();

            zamowienie.Naglowek.IdKontrahenta = long.Parse(zamItem.Header.ID_KLT, CultureInfo.InvariantCulture);
            zamowienie.Naglowek.ObliczanieOd = ObliczanieType.Netto;
            zamowienie.Naglowek.TypZamowienia = TypZamowieniaType.Zamowienie;
            zamowienie.Naglowek.Data = zamItem.Header.DATA_ZAM;
            zamowienie.Naglowek.DataRealizacji = zamItem.Header.DATA_DOST;
            zamowienie.Naglowek.Numer = zamItem.Header.NR_ZAM;
            // NR_ZAM fills both the order number and the customer's number.
            zamowienie.Naglowek.NumerKlienta = zamItem.Header.NR_ZAM;
            // First and last name are joined with one space, so two empty names give a single
            // space.
            zamowienie.Naglowek.InformacjeDodatkowe = zamItem.Header.IMIE + ' ' + zamItem.Header.NAZWISKO;
            zamowienie.Naglowek.IdPracownika = EmployeeIdHelper.ParseEmployeeId(zamItem.Header.ID_PRAC);
            zamowienie.Naglowek.Uwagi = zamItem.Header.UWAGI;
            
            foreach (var zamItemPoz in zamItem.Items)
            {
                var pozycja = new PozycjaType();

                pozycja.IdArtykulu = long.Parse(zamItemPoz.ID_ASO, CultureInfo.InvariantCulture);
                pozycja.NazwaArtykulu = zamItemPoz.NAZWA;
                pozycja.IdJednostki = zamItemPoz.ID_JED;
                pozycja.Ilosc = zamItemPoz.ILOSC;
                zamowienie.Pozycje.Add(pozycja);
            }
            
            return zamowienie;
        } 
    }
}
