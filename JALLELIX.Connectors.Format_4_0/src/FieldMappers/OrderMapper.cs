/*
 * Turns one incoming order, given as a flat object list, into the ERP order type.
 * JallelixDeserializer builds a ZAM document with a header and items, and its fields are copied
 * into a ZamowienieType with net-based calculation and the recipient order type. Client and
 * article ids must be numeric, since long.Parse throws and ends the mapping, while an unusable
 * employee id is only logged.
 */
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_4_0.FileStruct;
using System.Collections.Generic;

using JALLELIX.Common;
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.FieldMappersSolutions;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types;
using System;

using System.Data.SqlClient;

namespace JALLELIX.Connectors.Format_4_0.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {
        /// <summary>
        /// Method used to map ERP fields to JALLELIX structure.
        /// </summary>
        /// <param name="orderData">Data of the order to convert</param>
        public ZamowienieType MapOrderFields(List<object> orderData)
        {
            var zam = JALLELIX.Common.Serialization.JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);

            var zamowieniaTemp = new ZamowienieType();
            zamowieniaTemp.Naglowek.IdKontrahenta = long.Parse(zam.Header.ID_KLT);
            zamowieniaTemp.Naglowek.IdMagazynu = StoreSymbol_ID_MAG.PodajIdMagazynu(zam.Header.ID_MAG);
            zamowieniaTemp.Naglowek.ObliczanieOd = ObliczanieType.OdNetto;
            zamowieniaTemp.Naglowek.TypZamowienia = TypZamowieniaType.OdOdbiorcy;
            zamowieniaTemp.Naglowek.Data = zam.Header.DATA_ZAM;
            zamowieniaTemp.Naglowek.DataRealizacji = zam.Header.DATA_DOST;
            zamowieniaTemp.Naglowek.Numer = zam.Header.NR_ZAM;
            // The order number fills both Numer and NumerKlienta.
            zamowieniaTemp.Naglowek.NumerKlienta = zam.Header.NR_ZAM;
            // First and last names are joined with a space; two null names give a single space.
            zamowieniaTemp.Naglowek.InformacjeDodatkowe = zam.Header.IMIE + " " + zam.Header.NAZWISKO;

            // A null ID_PRAC becomes "0" so int.Parse returns 0 instead of throwing
            // ArgumentNullException, which the catch below does not handle.
            if (zam.Header.ID_PRAC == null) zam.Header.ID_PRAC = "0";

            try
            {
                // A non-numeric ID_PRAC is logged, leaving IdPracownika unset, so the order
                // still goes through.
                zamowieniaTemp.Naglowek.IdPracownika = int.Parse(zam.Header.ID_PRAC);
            }
            catch (System.FormatException)
            {
                var formatExceptionMessage = "Błąd ID_PRAC, wymagana wartość numeryczna.";
                JallelixLogger.Info(formatExceptionMessage);

                // Don't add it to the file - possibility of failure is too big.
            }
            zamowieniaTemp.Naglowek.Uwagi = zam.Header.UWAGI;

            // Each item is copied one to one; ID_ASO must be numeric text, and RABAT goes to
            // NarzutLubRabat.
            foreach (var item in zam.Items)
            {
                var pozycje = new PozycjaType();
                pozycje.IdArtykulu = long.Parse(item.ID_ASO);
                pozycje.NazwaArtykulu = item.NAZWA;
                pozycje.Ilosc = item.ILOSC;
                pozycje.IdJednostki = item.ID_JED;
                pozycje.CenaNetto = item.CENA_NETTO;
                pozycje.CenaBrutto = item.CENA_BRUTTO;
                pozycje.NarzutLubRabat = item.RABAT;
                zamowieniaTemp.Pozycje.Add(pozycje);
            }
            return zamowieniaTemp;

        }
    }
}
