/*
 * Writes one order through the 79xx stored procedures inside a single SQL transaction. The header
 * call returns the new document id in docId, and every later call works on that id: the items, the
 * current-price step and the confirmation. The same SqlContext, built from the open connection and
 * its transaction, is passed to each call. Commit runs only after the confirmation.
 */
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Data.SqlClient;
using JALLELIXHelper = JALLELIX.Common.Helpers;

namespace JALLELIX.Orders
{
    /// <summary>
    /// Order import on the 79xx procedures; a failure is rolled back, logged and reported in
    /// ValidationMessages.
    /// </summary>
    public class ZamowieniaService79xx : ZamowienieServiceBase
    {
        /// <summary>
        /// The steps must stay in this order, because each later procedure needs the docId that the
        /// header call produced.
        /// </summary>
        protected override void DodajZamowienieSerwer(Common.Types.Orders.ZamowienieType zamowienie)
        {
            // Zero until RM_DodajZamowienie_Server sets it. Every later call in the try takes it.
            long docId = 0;
            // Overwritten for each item. The calls after the loop take docId, not this value.
            long posId = 0;

            using (var connection = new SqlConnection(ConnectionString))
            {
                // Open and BeginTransaction come before the try. A connection failure is not
                // turned into a validation message; it leaves the method as an exception.
                connection.Open();
                var transaction = connection.BeginTransaction();

                var context = new SqlContext(connection, transaction);

                try
                {
                    db_79xx.RM_DodajZamowienie_Server(context, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion,
                        zamowienie.Naglowek.IdUzytkownika, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out docId);
                    foreach (var pozycjaZam in zamowienie.Pozycje)
                    {
                        // Each item is attached to docId. The two decimal.Zero arguments and the
                        // trailing 0 are the same for every item, and the registration mode comes
                        // from the header, not from the item.
                        db_79xx.RM_DodajPozycjeZamowienia_Server(context, out posId, docId,
                            pozycjaZam.IdArtykulu, pozycjaZam.KodVat, pozycjaZam.Ilosc, decimal.Zero, decimal.Zero,
                            pozycjaZam.IloscDoRezerwacji, pozycjaZam.CenaNetto, pozycjaZam.CenaBrutto,
                            pozycjaZam.CenaNettoWaluta, pozycjaZam.CenaBruttoWaluta, pozycjaZam.Przelicznik,
                            pozycjaZam.Jednostka, pozycjaZam.NarzutLubRabat, pozycjaZam.Opis, pozycjaZam.ZnakNarzutu,
                            zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }
                    // Runs after all items exist and before confirmation, for the same docId, with
                    // the fixed arguments 3000001 and 233.
                    db_79xx.RM_UstawCenyAktualne(context, docId, 3000001, 233);
                    // Confirmation takes the numbering fields and the header data again, including
                    // InformacjeDodatkowe. It is the last call before Commit.
                    db_79xx.RM_ZatwierdzZamowienie_Server(context, docId, zamowienie.Naglowek.IdKontrahenta, 0,
                        zamowienie.Naglowek.Numer, zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql,
                        zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql, zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.DataRealizacjiClarion,
                        zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql,
                        zamowienie.Naglowek.NumerKlienta, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika,
                        zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion, zamowienie.Naglowek.SymbolWaluty,
                        zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi, zamowienie.Naglowek.InformacjeDodatkowe);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JALLELIXHelper.JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // Added before the rollback is attempted, so the caller sees it even if the
                    // rollback itself fails. The text names the client's order number.
                    ValidationMessages.Add(new ValidationError("", "Wycofano zamówienie nr Klienta: " + zamowienie.Naglowek.NumerKlienta + ". Zamówienie oznaczono rozszerzeniem .ERR, nie będzie dalej przetwarzane. Wyeliminuj problem i zmień rozszerzenie na .ZAM by ponowić próbę wczytania zamówienia."));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        // A failed rollback is only logged. The order has already been reported
                        // through the message above.
                        JALLELIXHelper.JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
