/*
 * Writes one order in a single SQL transaction by mixing two procedure sets. The header,
 * confirmation and summation go through db_85xx; the items and the optional current-price step go
 * through db_87xx. The header call yields docId, which every later call uses. The price step runs
 * only when the configured connector version is exactly "Format_4_0"; otherwise confirmation
 * follows the items directly. Commit comes after summation.
 */
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Data.SqlClient;
using JALLELIXHelper = JALLELIX.Common.Helpers;

namespace JALLELIX.Orders
{
    public class ZamowieniaService87xx : ZamowienieServiceBase
    {
        /// <summary>
        /// The order of steps matters. docId exists only after the header call, and Commit must
        /// come after summation so that every step falls under the same rollback.
        /// </summary>
        protected override void DodajZamowienieSerwer(Common.Types.Orders.ZamowienieType zamowienie)
        {
            long docId = 0;
            long posId = 0;

            using (var connection = new SqlConnection(ConnectionString))
            {
                // Opened outside the try, so a connection failure propagates instead of becoming a
                // validation message.
                connection.Open();
                var transaction = connection.BeginTransaction();

                var context = new SqlContext(connection, transaction);

                try
                {
                    // The header still goes through db_85xx. This call sets docId for all the
                    // calls below.
                    db_85xx.RM_DodajZamowienie_Server(context, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion,
                        zamowienie.Naglowek.IdUzytkownika, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out docId);
                    foreach (var pozycjaZam in zamowienie.Pozycje)
                    {
                        // Items go through db_87xx. Each one joins docId, with the registration
                        // mode taken from the header.
                        db_87xx.RM_DodajPozycjeZamowienia_Server(context, out posId, docId,
                            pozycjaZam.IdArtykulu, pozycjaZam.KodVat, pozycjaZam.Ilosc, decimal.Zero, decimal.Zero,
                            pozycjaZam.IloscDoRezerwacji, pozycjaZam.CenaNetto, pozycjaZam.CenaBrutto,
                            pozycjaZam.CenaNettoWaluta, pozycjaZam.CenaBruttoWaluta, pozycjaZam.Przelicznik,
                            pozycjaZam.Jednostka, pozycjaZam.NarzutLubRabat, pozycjaZam.Opis, pozycjaZam.ZnakNarzutu,
                            zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }
                    // This is an exact, case-sensitive comparison. "Format_4_0" runs the price
                    // step, while e.g. "format_4_0" or "Format_3_0" skips it, and the order is
                    // confirmed without it.
                    if (JALLELIX.Common.JallelixConf.Configuration.ConnectorVersion == "Format_4_0")
                    {
                        db_87xx.RM_UstawCenyAktualne(context, docId, 3000001, 233, zamowienie.Naglowek.IdKontrahenta);
                    }

                    // Confirmation goes back to db_85xx and passes InformacjeDodatkowe. It runs
                    // whether or not the price step ran.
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
                    // Summation runs before Commit, so a failure here also rolls back the header
                    // and items.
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
                        // Logged only. The message was added before the rollback attempt.
                        JALLELIXHelper.JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
