/*
 * Stores one order through the db_78xx procedures in one SQL transaction, in the fixed order
 * header, items, price refresh, approval, commit. The docId from the header insert links all later
 * calls. Like 77xx, the approval call ends at Uwagi and sends no InformacjeDodatkowe.
 * ZamowieniaService83xx calls the same db_78xx header, item and approval procedures but skips the
 * price refresh. A failure anywhere in the try is logged, rolled back and reported in
 * ValidationMessages rather than rethrown.
 */
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Data.SqlClient;
using JALLELIXHelper = JALLELIX.Common.Helpers;

namespace JALLELIX.Orders
{
    /// <summary>
    /// Order import on the 78xx procedures: header, items, price refresh, approval, with no totals
    /// step.
    /// </summary>
    public class ZamowieniaService78xx : ZamowienieServiceBase
    {
        /// <summary>
        /// Apart from the fixed zero and constant arguments, header and item values go to the
        /// procedures as the caller supplied them.
        /// </summary>
        protected override void DodajZamowienieSerwer(Common.Types.Orders.ZamowienieType zamowienie)
        {
            // Set by the header procedure and reused for items, price refresh and approval.
            long docId = 0;
            long posId = 0;

            using (var connection = new SqlConnection(ConnectionString))
            {
                // The connection and transaction are opened outside the try, so an exception from
                // either escapes this method without the rollback message.
                connection.Open();
                var transaction = connection.BeginTransaction();

                // Every procedure call shares this context, so they commit or roll back together.
                var context = new SqlContext(connection, transaction);

                try
                {
                    // Must run first to obtain docId.
                    db_78xx.RM_DodajZamowienie_Server(context, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion,
                        zamowienie.Naglowek.IdUzytkownika, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out docId);
                    // Items are sent in list order, one call each. If Pozycje is empty, the header
                    // is still priced, approved and committed.
                    foreach (var pozycjaZam in zamowienie.Pozycje)
                    {
                        // The zero arguments and trailing 0 are fixed for every item.
                        db_78xx.RM_DodajPozycjeZamowienia_Server(context, out posId, docId,
                            pozycjaZam.IdArtykulu, pozycjaZam.KodVat, pozycjaZam.Ilosc, decimal.Zero, decimal.Zero,
                            pozycjaZam.IloscDoRezerwacji, pozycjaZam.CenaNetto, pozycjaZam.CenaBrutto,
                            pozycjaZam.CenaNettoWaluta, pozycjaZam.CenaBruttoWaluta, pozycjaZam.Przelicznik,
                            pozycjaZam.Jednostka, pozycjaZam.NarzutLubRabat, pozycjaZam.Opis, pozycjaZam.ZnakNarzutu,
                            zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }
                    // The price refresh takes no customer id and runs between the item inserts and
                    // approval.
                    db_78xx.RM_UstawCenyAktualne(context, docId, 3000001, 233);
                    // Approval is the last step before commit.
                    db_78xx.RM_ZatwierdzZamowienie_Server(context, docId, zamowienie.Naglowek.IdKontrahenta, 0,
                        zamowienie.Naglowek.Numer, zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql,
                        zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql, zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.DataRealizacjiClarion,
                        zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql,
                        zamowienie.Naglowek.NumerKlienta, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika,
                        zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion, zamowienie.Naglowek.SymbolWaluty,
                        zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi);
                    // Reached only when every call above succeeded. A throwing Commit lands in the
                    // catch like any other step.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JALLELIXHelper.JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // Pushed before the rollback attempt, so the caller sees it whatever the
                    // rollback does. It identifies the order by NumerKlienta.
                    ValidationMessages.Add(new ValidationError("", "Wycofano zamówienie nr Klienta: " + zamowienie.Naglowek.NumerKlienta + ". Zamówienie oznaczono rozszerzeniem .ERR, nie będzie dalej przetwarzane. Wyeliminuj problem i zmień rozszerzenie na .ZAM by ponowić próbę wczytania zamówienia."));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        // This is only logged. The method then returns normally, leaving the
                        // outcome in ValidationMessages.
                        JALLELIXHelper.JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
