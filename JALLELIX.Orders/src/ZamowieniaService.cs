/*
 * Writes one order to SQL Server inside a single transaction, with one class per database
 * generation, each calling its own DAL module. Each override opens a connection from the base
 * class's ConnectionString, starts a transaction and passes it through a SqlContext to every DAL
 * call. The header insert, the item inserts and the confirm step therefore commit or roll back
 * together. The header insert returns the new order id through an out parameter, and every later
 * call depends on that id. Failures are not rethrown: they are logged and turned into a
 * ValidationError, which the base class's DodajZamowienie checks after the call.
 */
using System;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Types.Orders;

namespace JALLELIX.Orders
{
    /// <summary>
    /// Used by the factory for the 7.60.x database versions. Of the three classes here, it is the
    /// only one that runs RM_UstawCenyAktualne before confirmation.
    /// </summary>
    public class ZamowieniaService76xx : ZamowienieServiceBase
    {
        /// <summary>
        /// The steps run in this order: header, items, current prices, confirmation. Items and
        /// confirmation need the id that only the header insert produces.
        /// </summary>
        protected override void DodajZamowienieSerwer(ZamowienieType zamowienie)
        {
            // Holds a usable value only after RM_DodajZamowienie_Server fills it. If that insert
            // throws, no later call runs.
            long idZamowiena = 0;
            // Receives each new item id through the out parameter, and each pass overwrites the
            // previous value.
            long idPozycji = 0;
            // The using block closes the connection on every exit path, including after the catch
            // block has run.
            using (var polaczenie = new System.Data.SqlClient.SqlConnection(ConnectionString))
            {
                polaczenie.Open();
                // The connection is opened and the transaction started outside the try. A failure
                // at either point reaches the caller as an exception rather than as a
                // ValidationError.
                var transaction = polaczenie.BeginTransaction();
                // The same SqlContext instance goes to every DAL call below, so all of their
                // commands share this one transaction.
                var sqlContext = new Types.SqlContext(polaczenie, transaction);

                try
                {
                    // Inserts the header from the Naglowek values and writes the new order id into
                    // idZamowiena. Every following call depends on that id.
                    DAL.db_76xx.RM_DodajZamowienie_Server(sqlContext, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta, zamowienie.Naglowek.IdMagazynu,
                                                         zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.IdUzytkownika,
                                                         zamowienie.Naglowek.TrybRejestracjiSql, zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out idZamowiena);

                    // Makes one insert per item, in list order. An empty Pozycje list skips
                    // straight to the next step.
                    foreach (var pozycja in zamowienie.Pozycje)
                    {
                        // The two arguments after Ilosc are fixed at 0m and the last argument at
                        // 0, so those values never come from the item. The header's
                        // TrybRejestracjiSql is applied to every item.
                        DAL.db_76xx.RM_DodajPozycjeZamowienia_Server(sqlContext, out idPozycji, idZamowiena, pozycja.IdArtykulu, pozycja.KodVat,
                                                                         pozycja.Ilosc, 0m, 0m, pozycja.IloscDoRezerwacji,
                                                                         pozycja.CenaNetto, pozycja.CenaBrutto, pozycja.CenaNettoWaluta, pozycja.CenaBruttoWaluta, pozycja.Przelicznik, pozycja.Jednostka,
                                                                         pozycja.NarzutLubRabat, pozycja.Opis, pozycja.ZnakNarzutu, zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }

                    // Runs after all items exist and before confirmation. The numeric arguments
                    // are fixed and are passed as they stand.
                    DAL.db_76xx.RM_UstawCenyAktualne(sqlContext, idZamowiena, 3000001, 233);

                    // Confirms the order using the header's numbering, date, currency and discount
                    // fields. The third argument is always 0. Uwagi has already been replaced with
                    // "" by the base class if it was null.
                    DAL.db_76xx.RM_ZatwierdzZamowienie_Server(sqlContext, idZamowiena, zamowienie.Naglowek.IdKontrahenta, 0, zamowienie.Naglowek.Numer,
                                                              zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql, zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql,
                                                              zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion,
                                                              zamowienie.Naglowek.DataRealizacjiClarion,
                                                              zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql, zamowienie.Naglowek.NumerKlienta,
                                                              zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika, zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion,
                                                              zamowienie.Naglowek.SymbolWaluty, zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu,
                                                              zamowienie.Naglowek.TrybRejestracjiSql, zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi);

                    // Commit is the last statement in the try. An exception from any earlier DAL
                    // call skips it and leaves the transaction uncommitted.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // The full exception goes only to the log. The caller sees the same generic
                    // message whatever the cause.
                    JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // Adding a ValidationError without a property name is what makes
                    // DodajZamowienie return false, because this method returns nothing.
                    ValidationMessages.Add(new ValidationError("Błąd przy dodawaniu zamówienia"));
                    // Rollback has its own try so that a failing rollback is only logged and does
                    // not replace the reported failure.
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        JallelixLogger.Error("Nie udało się wycofać transakcji", ex2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used by the factory for the 7.40.x versions. The flow matches the 7.60 variant without the
    /// current-price step, with every call going to db_74xx.
    /// </summary>
    public class ZamowieniaService74xx : ZamowienieServiceBase
    {
        /// <summary>
        /// The steps run in this order: header, items, confirmation. Items and confirmation need
        /// the id that the header insert writes to idZamowiena.
        /// </summary>
        protected override void DodajZamowienieSerwer(ZamowienieType zamowienie)
        {
            long idZamowiena = 0;
            long idPozycji = 0;
            using (var polaczenie = new System.Data.SqlClient.SqlConnection(ConnectionString))
            {
                polaczenie.Open();
                var transaction = polaczenie.BeginTransaction();
                var sqlContext = new Types.SqlContext(polaczenie, transaction);

                try
                {
                    // Writes the new order id into idZamowiena for the item inserts and the
                    // confirmation.
                    DAL.db_74xx.RM_DodajZamowienie_Server(sqlContext, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta, zamowienie.Naglowek.IdMagazynu,
                                                         zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.IdUzytkownika,
                                                         zamowienie.Naglowek.TrybRejestracjiSql, zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out idZamowiena);

                    foreach (var pozycja in zamowienie.Pozycje)
                    {
                        // The fixed 0m and 0 arguments and the header's TrybRejestracjiSql are
                        // applied to every item, as in the 7.60 variant.
                        DAL.db_74xx.RM_DodajPozycjeZamowienia_Server(sqlContext, out idPozycji, idZamowiena, pozycja.IdArtykulu, pozycja.KodVat,
                                                                         pozycja.Ilosc, 0m, 0m, pozycja.IloscDoRezerwacji,
                                                                         pozycja.CenaNetto, pozycja.CenaBrutto, pozycja.CenaNettoWaluta, pozycja.CenaBruttoWaluta, pozycja.Przelicznik, pozycja.Jednostka,
                                                                         pozycja.NarzutLubRabat, pozycja.Opis, pozycja.ZnakNarzutu, zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }

                    // Here confirmation follows the item inserts directly, with no current-price
                    // step in between.
                    DAL.db_74xx.RM_ZatwierdzZamowienie_Server(sqlContext, idZamowiena, zamowienie.Naglowek.IdKontrahenta, 0, zamowienie.Naglowek.Numer,
                                                              zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql, zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql,
                                                              zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion,
                                                              zamowienie.Naglowek.DataRealizacjiClarion,
                                                              zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql, zamowienie.Naglowek.NumerKlienta,
                                                              zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika, zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion,
                                                              zamowienie.Naglowek.SymbolWaluty, zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu,
                                                              zamowienie.Naglowek.TrybRejestracjiSql, zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi);

                    // Reached only when every DAL call above succeeded.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // The failure reaches the caller only through ValidationMessages.
                    ValidationMessages.Add(new ValidationError("Błąd przy dodawaniu zamówienia"));
                    try
                    {
                        // A rollback failure is logged separately and leaves the original error as
                        // the reported one.
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        JallelixLogger.Error("Nie udało się wycofać transakcji", ex2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used by the factory for the 7.50.x versions. The flow is the same as the 7.40 variant, with
    /// every call going to db_75xx.
    /// </summary>
    public class ZamowieniaService75xx : ZamowienieServiceBase
    {
        /// <summary>
        /// The steps run in this order: header, items, confirmation, all on one transaction.
        /// </summary>
        protected override void DodajZamowienieSerwer(ZamowienieType zamowienie)
        {
            long idZamowiena = 0;
            long idPozycji = 0;
            using (var polaczenie = new System.Data.SqlClient.SqlConnection(ConnectionString))
            {
                polaczenie.Open();
                var transaction = polaczenie.BeginTransaction();
                var sqlContext = new Types.SqlContext(polaczenie, transaction);

                try
                {
                    DAL.db_75xx.RM_DodajZamowienie_Server(sqlContext, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta, zamowienie.Naglowek.IdMagazynu,
                                                         zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.IdUzytkownika,
                                                         zamowienie.Naglowek.TrybRejestracjiSql, zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out idZamowiena);

                    foreach (var pozycja in zamowienie.Pozycje)
                    {
                        // Each item is tied to the order through idZamowiena from the header
                        // insert.
                        DAL.db_75xx.RM_DodajPozycjeZamowienia_Server(sqlContext, out idPozycji, idZamowiena, pozycja.IdArtykulu, pozycja.KodVat,
                                                                         pozycja.Ilosc, 0m, 0m, pozycja.IloscDoRezerwacji,
                                                                         pozycja.CenaNetto, pozycja.CenaBrutto, pozycja.CenaNettoWaluta, pozycja.CenaBruttoWaluta, pozycja.Przelicznik, pozycja.Jednostka,
                                                                         pozycja.NarzutLubRabat, pozycja.Opis, pozycja.ZnakNarzutu, zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }

                    // Confirmation runs without a current-price step, as in the 7.40 variant.
                    DAL.db_75xx.RM_ZatwierdzZamowienie_Server(sqlContext, idZamowiena, zamowienie.Naglowek.IdKontrahenta, 0, zamowienie.Naglowek.Numer,
                                                              zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql, zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql,
                                                              zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion,
                                                              zamowienie.Naglowek.DataRealizacjiClarion,
                                                              zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql, zamowienie.Naglowek.NumerKlienta,
                                                              zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika, zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion,
                                                              zamowienie.Naglowek.SymbolWaluty, zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu,
                                                              zamowienie.Naglowek.TrybRejestracjiSql, zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // DodajZamowienie sees this entry and returns false.
                    ValidationMessages.Add(new ValidationError("Błąd przy dodawaniu zamówienia"));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        JallelixLogger.Error("Nie udało się wycofać transakcji", ex2);
                    }
                }
            }
        }
    }
}
