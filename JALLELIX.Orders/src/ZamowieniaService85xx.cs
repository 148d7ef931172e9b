/*
 * Writes one order through the db_85xx procedures in a single SQL transaction.
 * ZamowieniaServiceFabryka returns this writer for every database version except 8.31.0. The
 * header call yields docId, and the items, current prices, confirmation and summation all work on
 * that id, in that order. Commit follows the summation, so a failure in any step, including the
 * last, rolls back the whole order, logs it and adds a message naming the client's order number.
 */
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Data.SqlClient;
using JALLELIXHelper = JALLELIX.Common.Helpers;

namespace JALLELIX.Orders
{
    public class ZamowieniaService85xx : ZamowienieServiceBase
    {
        /// <summary>
        /// Every step depends on the docId from the first call, so the header must stay first and
        /// Commit last.
        /// </summary>
        protected override void DodajZamowienieSerwer(Common.Types.Orders.ZamowienieType zamowienie)
        {
            long docId = 0;
            long posId = 0;

            using (var connection = new SqlConnection(ConnectionString))
            {
                // Open and BeginTransaction are outside the try. Their exceptions are not logged
                // or turned into a message here.
                connection.Open();
                var transaction = connection.BeginTransaction();

                // Each procedure call gets this context, so all of them share the connection and
                // the transaction that Commit or Rollback ends.
                var context = new SqlContext(connection, transaction);

                try
                {
                    db_85xx.RM_DodajZamowienie_Server(context, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion,
                        zamowienie.Naglowek.IdUzytkownika, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out docId);
                    foreach (var pozycjaZam in zamowienie.Pozycje)
                    {
                        // Each item joins docId. The registration mode comes from the header, and
                        // the two decimal.Zero values and the trailing 0 are the same for every
                        // item.
                        db_85xx.RM_DodajPozycjeZamowienia_Server(context, out posId, docId,
                            pozycjaZam.IdArtykulu, pozycjaZam.KodVat, pozycjaZam.Ilosc, decimal.Zero, decimal.Zero,
                            pozycjaZam.IloscDoRezerwacji, pozycjaZam.CenaNetto, pozycjaZam.CenaBrutto,
                            pozycjaZam.CenaNettoWaluta, pozycjaZam.CenaBruttoWaluta, pozycjaZam.Przelicznik,
                            pozycjaZam.Jednostka, pozycjaZam.NarzutLubRabat, pozycjaZam.Opis, pozycjaZam.ZnakNarzutu,
                            zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }
                    // Unlike the 79xx call, this one also passes the contractor id. It uses the
                    // fixed arguments 3000001 and 233 and runs after every item has been added.
                    db_85xx.RM_UstawCenyAktualne(context, docId, 3000001, 233, zamowienie.Naglowek.IdKontrahenta);
                    db_85xx.RM_ZatwierdzZamowienie_Server(context, docId, zamowienie.Naglowek.IdKontrahenta, 0,
                        zamowienie.Naglowek.Numer, zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql,
                        zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql, zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.DataRealizacjiClarion,
                        zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql,
                        zamowienie.Naglowek.NumerKlienta, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika,
                        zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion, zamowienie.Naglowek.SymbolWaluty,
                        zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi, zamowienie.Naglowek.InformacjeDodatkowe);

                    //używam, żeby pozbyć się warninga, przypisania nieużywanego
                    decimal _NettoP, _BruttoP, _NettoW, _BruttoW;
                    // Runs after confirmation and before Commit, so an error while summing also
                    // rolls back the order. The four totals come back through out parameters, and
                    // this method returns nothing.
                    db_85xx.RM_SumujZamowienie_Server(context, docId, out _NettoP, out _BruttoP, out _NettoW, out _BruttoW);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JALLELIXHelper.JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // Added whether or not the rollback below succeeds; the text points the
                    // operator to the .ERR file and to renaming it to .ZAM to retry the order.
                    ValidationMessages.Add(new ValidationError("", "Wycofano zamówienie nr Klienta: " + zamowienie.Naglowek.NumerKlienta + ". Zamówienie oznaczono rozszerzeniem .ERR, nie będzie dalej przetwarzane. Wyeliminuj problem i zmień rozszerzenie na .ZAM by ponowić próbę wczytania zamówienia."));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        // Logged only. The message above was added before the rollback was
                        // attempted.
                        JALLELIXHelper.JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
