/*
 * Converts an incoming order in ZAM form into a ZamowienieType. The flat order data is first
 * deserialized into a header and its items. Header fields are copied with a fixed net calculation
 * basis and the realization order type, and each item becomes one PozycjaType. Client and article
 * ids are parsed with the invariant culture, so a non-numeric id throws FormatException and no
 * order is returned.
 */
using System.Collections.Generic;
using System.Globalization;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Common.Types;
using JALLELIX.Connectors.Format_3_3_MM.FileStruct;
using JALLELIX.Common.FieldMappersSolutions;

namespace JALLELIX.Connectors.Format_3_3_MM.FieldMappers
{
    /// <summary>
    /// Mapper zamówień
    /// </summary>
    public class OrderMapper : IOrderMapper
    {
        /// <summary>
        /// Wykonanie mapowania danych na obiekty relacyjne
        /// </summary>
        /// <param name="orderData">Dane wejściowe</param>
        /// <returns>Obiekt relacyjny</returns>
        public ZamowienieType MapOrderFields(List<object> orderData)
        {
            ZAM docZAM = Common.Serialization.JallelixDeserializer<ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);
   
            ZamowienieType jallelixZAM = new ZamowienieType();
                        
            jallelixZAM.Naglowek.IdKontrahenta = long.Parse(docZAM.Header.ID_KLT, CultureInfo.InvariantCulture);
            // The store symbol from the order is turned into a store id by StoreSymbol_ID_MAG.
            jallelixZAM.Naglowek.IdMagazynu = StoreSymbol_ID_MAG.PodajIdMagazynu(docZAM.Header.ID_MAG);
            jallelixZAM.Naglowek.ObliczanieOd = ObliczanieType.Netto;
            jallelixZAM.Naglowek.TypZamowienia = TypZamowieniaType.Realizacyjne;
            jallelixZAM.Naglowek.Data = docZAM.Header.DATA_ZAM;
            jallelixZAM.Naglowek.DataRealizacji = docZAM.Header.DATA_DOST;
            jallelixZAM.Naglowek.Numer = docZAM.Header.NR_ZAM;
            // The order number fills both the document number and the client's number.
            jallelixZAM.Naglowek.NumerKlienta = docZAM.Header.NR_ZAM;
            // First and last name are joined with a space, so two empty names still give a single
            // space.
            jallelixZAM.Naglowek.InformacjeDodatkowe = docZAM.Header.IMIE + " " + docZAM.Header.NAZWISKO;
            jallelixZAM.Naglowek.IdPracownika = Common.Helpers.EmployeeIdHelper.ParseEmployeeId(docZAM.Header.ID_PRAC);
            jallelixZAM.Naglowek.Uwagi = docZAM.Header.UWAGI;

            // Items are added in the order the deserializer returns them.
            foreach (ZAM_POZ item in docZAM.Items)
            {
                PozycjaType jallelixZAM_POZ = new PozycjaType();
                jallelixZAM_POZ.IdArtykulu = long.Parse(item.ID_ASO, CultureInfo.InvariantCulture);
                jallelixZAM_POZ.NazwaArtykulu = item.NAZWA;
                jallelixZAM_POZ.IdJednostki = item.ID_JED;
                jallelixZAM_POZ.Ilosc = item.ILOSC;

                jallelixZAM.Pozycje.Add(jallelixZAM_POZ);
            }

            return jallelixZAM;
        }
    }
}
