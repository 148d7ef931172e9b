/*
 * Converts raw order records, deserialized into a ZAM document, into a ZamowienieType. Header
 * fields are copied from ZAM_NAG with OdNetto calculation and the OdOdbiorcy order type fixed, and
 * each ZAM_POZ line becomes a PozycjaType. Contractor and article ids go through long.Parse, so a
 * null or non-numeric value throws out of the method, while a bad employee id is only logged.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Interfaces;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FileStruct;
using System;
using System.Collections.Generic;

namespace JALLELIX.Connectors.Format_3_3_FENBELIX_Prod.FieldMappers
{
    public class OrderMapper : IOrderMapper
    {


        public ZamowienieType MapOrderFields(List<object> orderData)
        {
            var subiekt = JallelixDeserializer<FileStruct.ZAM>.ConvertDataToDocument<ZAM_NAG, ZAM_POZ>(orderData);

            ZamowienieType jallelix = new ZamowienieType();

            jallelix.Naglowek.IdKontrahenta = long.Parse(subiekt.Header.ID_KLT);
            jallelix.Naglowek.ObliczanieOd = ObliczanieType.OdNetto;
            jallelix.Naglowek.TypZamowienia = TypZamowieniaType.OdOdbiorcy;
            jallelix.Naglowek.Data = subiekt.Header.DATA_ZAM;
            jallelix.Naglowek.DataRealizacji = subiekt.Header.DATA_DOST;
            jallelix.Naglowek.Numer = subiekt.Header.NR_ZAM;
            // NR_ZAM fills both Numer and NumerKlienta.
            jallelix.Naglowek.NumerKlienta = subiekt.Header.NR_ZAM;
            // First and last name are joined with one space; a null part adds nothing to the
            // concatenation.
            jallelix.Naglowek.InformacjeDodatkowe = subiekt.Header.IMIE + " " + subiekt.Header.NAZWISKO;
            // A missing employee id becomes "0" and parses to 0.
            if (subiekt.Header.ID_PRAC == null)
                subiekt.Header.ID_PRAC = "0";

            // A non-numeric employee id is logged here, leaving IdPracownika at its default.
            // Overflow is not caught and still throws.
            try
            {
                jallelix.Naglowek.IdPracownika = Int32.Parse(subiekt.Header.ID_PRAC);
            }
            catch (FormatException e)
            {
                string opis = "Błąd ID_PRAC, wymagana wartość numeryczna.";
                JallelixLogger.Info(opis);
            }
            jallelix.Naglowek.Uwagi = subiekt.Header.UWAGI;

            foreach (var item in subiekt.Items)
            {
                PozycjaType poz = new PozycjaType();
                // Only the article id, name, unit and quantity are copied from each line.
                poz.IdArtykulu = long.Parse(item.ID_ASO);
                poz.NazwaArtykulu = item.NAZWA;
                poz.IdJednostki = item.ID_JED;
                poz.Ilosc = item.ILOSC;
                jallelix.Pozycje.Add(poz);
            }

            return jallelix;
        }


    }
}
