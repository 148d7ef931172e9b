/*
 * Converts incoming ZAM order data into a ZamowienieType. The data is deserialized into a header
 * and positions, and header fields are copied over with a fixed net calculation mode and
 * current-order type. One PozycjaType is added per position. A null ID_PRAC is treated as "0",
 * while a non-numeric one is only logged. Non-numeric ID_KLT or ID_ASO values make long.Parse
 * throw.
 */
using System.Collections.Generic;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Connectors.Format_3_3_KP.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_KP.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {
        /// <summary>
        /// Mapper dla zamówienia
        /// </summary>
        /// <returns>Lista obiektów ZamowienieType</returns>
        public ZamowienieType MapOrderFields(List<object> orderData)
        {
            
            var zam = JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);
            ZamowienieType order = new ZamowienieType();

            
            order.Naglowek.IdKontrahenta = long.Parse(zam.Header.ID_KLT);
            order.Naglowek.ObliczanieOd = ObliczanieType.Netto; // brak w zamówieniu
            order.Naglowek.TypZamowienia = TypZamowieniaType.ZamowieniaBiezace;
            order.Naglowek.Data = zam.Header.DATA_ZAM;
            order.Naglowek.DataRealizacji = zam.Header.DATA_DOST;
            order.Naglowek.Numer = zam.Header.NR_ZAM;
            // The customer's number is the same order number.
            order.Naglowek.NumerKlienta = zam.Header.NR_ZAM;
            // String concatenation turns a null name part into an empty string, leaving only the
            // space.
            order.Naglowek.InformacjeDodatkowe = zam.Header.IMIE + " " + zam.Header.NAZWISKO;

            if( zam.Header.ID_PRAC == null)
            {
                zam.Header.ID_PRAC = "0";
            }
            try
            {
                // When parsing fails, the exception is caught and logged, and IdPracownika keeps
                // whatever value it already had.
                order.Naglowek.IdPracownika = int.Parse(zam.Header.ID_PRAC);
            }
            catch (System.FormatException exception)
            {
                string result = string.Format("Błąd ID_PRAC, wymagana wartość numeryczna.");
                JallelixLogger.Info(result);
            }


            order.Naglowek.Uwagi = zam.Header.UWAGI;

            foreach (var item in zam.Items)
            {
                PozycjaType pozycja = new PozycjaType();
                // The article id must be numeric, or long.Parse throws and no order is returned.
                pozycja.IdArtykulu = long.Parse(item.ID_ASO);
                pozycja.NazwaArtykulu = item.NAZWA;
                pozycja.IdJednostki = item.ID_JED;
                pozycja.Ilosc = item.ILOSC;

                order.Pozycje.Add(pozycja);
            }

            return order;
        }

    }
}
