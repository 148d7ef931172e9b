/*
 * Turns an incoming order, given as a flat list of data records, into a ZamowienieType. The list
 * is first deserialized into a ZAM with a header and items. Header fields are copied with a fixed
 * calculation basis (from net) and a fixed order type (from customer), and each item becomes one
 * PozycjaType.
 */
using System.Collections.Generic;
using System.Globalization;
using JALLELIX.Common.FieldMappersSolutions;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_3_3_RED.FileStruct;

namespace JALLELIX.Connectors.Format_3_3_RED.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {
        #region IOrderMapper Members

        public ZamowienieType MapOrderFields(List<object> orderData)
        {
            // conversion from data list to document structure
            FileStruct.ZAM zam = JallelixDeserializer<FileStruct.ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);
            ZamowienieType zamowienieType = new ZamowienieType();
            // Client and article ids are parsed as long with the invariant culture; a non-numeric
            // value throws FormatException and fails the whole order.
            zamowienieType.Naglowek.IdKontrahenta = long.Parse(zam.Header.ID_KLT, CultureInfo.InvariantCulture);
            zamowienieType.Naglowek.IdMagazynu = StoreSymbol_ID_MAG.PodajIdMagazynu(zam.Header.ID_MAG);
            zamowienieType.Naglowek.ObliczanieOd = ObliczanieType.OdNetto;
            zamowienieType.Naglowek.TypZamowienia = TypZamowieniaType.OdOdbiorcy;
            zamowienieType.Naglowek.Data = zam.Header.DATA_ZAM;
            zamowienieType.Naglowek.DataRealizacji = zam.Header.DATA_DOST;
            zamowienieType.Naglowek.Numer = zam.Header.NR_ZAM;
            // The order number fills both the document number and the client's number.
            zamowienieType.Naglowek.NumerKlienta = zam.Header.NR_ZAM;
            // First and last name are joined by one space, which remains even when both are empty.
            zamowienieType.Naglowek.InformacjeDodatkowe = zam.Header.IMIE + " " + zam.Header.NAZWISKO;
            zamowienieType.Naglowek.IdPracownika = (int)EmployeeIdHelper.ParseEmployeeId(zam.Header.ID_PRAC);
            zamowienieType.Naglowek.Uwagi = zam.Header.UWAGI;
            foreach (var item in zam.Items)
            {
                // Only the id, name, unit and quantity are copied for each item.
                PozycjaType poz = new PozycjaType
                {
                    IdArtykulu = long.Parse(item.ID_ASO, CultureInfo.InvariantCulture),
                    NazwaArtykulu = item.NAZWA,
                    IdJednostki = item.ID_JED,
                    Ilosc = item.ILOSC,
                };
                zamowienieType.Pozycje.Add(poz);
            }
            return zamowienieType;
        }
        #endregion
    }
}
