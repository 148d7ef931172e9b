/*
 * Chooses an order writer from the database version and, for version 8.31.0, writes an order
 * through the db_78xx procedures in one SQL transaction. ZamowieniaServiceFabryka reads the
 * version once when it is built. Create maps "8.31.0" to ZamowieniaService83xx and every other
 * version to ZamowieniaService85xx, then sets the connection string on the new instance.
 * ZamowieniaService83xx inserts the header to get docId, adds each item to it, confirms the
 * document and commits. Unlike the 79xx and 85xx writers, it has no current-price step and passes
 * no InformacjeDodatkowe to confirmation.
 */
using JALLELIX.Common.Helpers;
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JALLELIX.Orders
{
    public class ZamowieniaServiceFabryka
    {
        private string _connectionString;
        private string _wersjaBazy;

        /// <summary>
        /// Keys are exact version texts. "default" must stay, because Create falls back to it for
        /// any unlisted version, and without it the lookup throws KeyNotFoundException.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Type> services =
            new System.Collections.Generic.Dictionary<string, Type>
            {
                {"8.31.0", typeof(ZamowieniaService83xx)},
                {"default", typeof(ZamowieniaService85xx)}
            };

        public ZamowieniaServiceFabryka(string connectionString)
        {
            _connectionString = connectionString;
            var context = new DataContext(connectionString);
            // The version is read here once and reused by every later Create call. A factory kept
            // across a database upgrade keeps choosing by the old version.
            _wersjaBazy = context.WersjaBazy();
        }

        public ZamowienieServiceBase Create()
        {
            Type requestedType;
            // Version "8.31.0" picks ZamowieniaService83xx; "8.50.0" or any other text falls
            // through to the 85xx writer.
            if (services.ContainsKey(_wersjaBazy))
            {
                requestedType = services[_wersjaBazy];
            }
            else
            {
                requestedType = services["default"];
            }

            // The mapped type needs a public parameterless constructor for
            // Activator.CreateInstance, and must derive from ZamowienieServiceBase for the cast.
            var service = (ZamowienieServiceBase)Activator.CreateInstance(requestedType);
            // Set before the instance is returned, because the writer opens its SqlConnection from
            // this value.
            service.ConnectionString = _connectionString;

            return service;
        }
    }

    public class ZamowieniaService83xx : ZamowienieServiceBase
    {
        protected override void DodajZamowienieSerwer(Common.Types.Orders.ZamowienieType zamowienie)
        {
            long docId = 0;
            long posId = 0;

            using (var connection = new SqlConnection(ConnectionString))
            {
                // Opened before the try. A failure to connect or to begin the transaction is not
                // caught here and leaves as an exception.
                connection.Open();
                var transaction = connection.BeginTransaction();

                var context = new SqlContext(connection, transaction);

                try
                {
                    // This call sets docId, which identifies the document for every item and for
                    // the confirmation below.
                    db_78xx.RM_DodajZamowienie_Server(context, zamowienie.Naglowek.IdFirmy, zamowienie.Naglowek.IdKontrahenta,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.DataClarion,
                        zamowienie.Naglowek.IdUzytkownika, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.ObliczanieOdSql, zamowienie.Naglowek.FlagaStanu, out docId);
                    foreach (var pozycjaZam in zamowienie.Pozycje)
                    {
                        db_78xx.RM_DodajPozycjeZamowienia_Server(context, out posId, docId,
                            pozycjaZam.IdArtykulu, pozycjaZam.KodVat, pozycjaZam.Ilosc, decimal.Zero, decimal.Zero,
                            pozycjaZam.IloscDoRezerwacji, pozycjaZam.CenaNetto, pozycjaZam.CenaBrutto,
                            pozycjaZam.CenaNettoWaluta, pozycjaZam.CenaBruttoWaluta, pozycjaZam.Przelicznik,
                            pozycjaZam.Jednostka, pozycjaZam.NarzutLubRabat, pozycjaZam.Opis, pozycjaZam.ZnakNarzutu,
                            zamowienie.Naglowek.TrybRejestracjiSql, 0);
                    }
                    // Confirmation is the last step before Commit. This procedure set takes no
                    // InformacjeDodatkowe argument.
                    db_78xx.RM_ZatwierdzZamowienie_Server(context, docId, zamowienie.Naglowek.IdKontrahenta, 0,
                        zamowienie.Naglowek.Numer, zamowienie.Naglowek.NumFormat, zamowienie.Naglowek.NumOkresNumeracjiSql,
                        zamowienie.Naglowek.NumAutoSql, zamowienie.Naglowek.NumNiezaleznySql, zamowienie.Naglowek.Autonumer, zamowienie.Naglowek.IdFirmy,
                        zamowienie.Naglowek.IdMagazynu, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.DataRealizacjiClarion,
                        zamowienie.Naglowek.Zaliczka, zamowienie.Naglowek.PriorytetSql, zamowienie.Naglowek.AutoRezerwacjaSql,
                        zamowienie.Naglowek.NumerKlienta, zamowienie.Naglowek.TypZamowieniaSql, zamowienie.Naglowek.IdPracownika,
                        zamowienie.Naglowek.PrzelicznikWal, zamowienie.Naglowek.DataKursuWalClarion, zamowienie.Naglowek.SymbolWaluty,
                        zamowienie.Naglowek.DokumentWalutowySql, zamowienie.Naglowek.FlagaStanu, zamowienie.Naglowek.TrybRejestracjiSql,
                        zamowienie.Naglowek.NarzutLubRabat, zamowienie.Naglowek.ZnakRabatu, zamowienie.Naglowek.Uwagi);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // Added before the rollback is tried, so the order is reported even if the
                    // rollback fails.
                    ValidationMessages.Add(new ValidationError("", "Wycofano zamówienie nr Klienta: " + zamowienie.Naglowek.NumerKlienta + ". Zamówienie oznaczono rozszerzeniem .ERR, nie będzie dalej przetwarzane. Wyeliminuj problem i zmień rozszerzenie na .ZAM by ponowić próbę wczytania zamówienia."));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        // Logged only. The message above already rejects the order.
                        JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
