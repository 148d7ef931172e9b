/*
 * Drives the order services against the database that StandIn starts, then reads the written
 * tables back with plain SQL to check them. Orders are built as ZamowienieType headers with
 * PozycjaType items. They go to DodajZamowienie on a service from ZamowienieServiceFabryka or on a
 * versioned class created directly. Each order is judged by the bool result, by ValidationMessages
 * and by the rows found under its NR_ZAM_KLIENTA. The last test calls the db_85xx and db_87xx
 * procedures on one open transaction and rolls it back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using JALLELIX.Common.Types.Orders;
using JALLELIX.Orders;
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// Orders written into the ERP database through JALLELIX.Orders' services, on the SQL Server stand-in.
    /// </summary>
    public class OrderServiceTests
    {
        [Fact]
        public void OrderIsWrittenWithItsItems()
        {
            string connectionString = StandIn.Start();
            var context = new DataContext(connectionString);
            // The company and warehouse ids are looked up by name and symbol rather than fixed, so
            // the order points at rows the database holds; the row check below expects both to be
            // 1.
            long idFirmy = context.PodajIdFirmy("Hurtownia Testowa");
            var zamowienie = new ZamowienieType();
            zamowienie.Naglowek.IdFirmy = idFirmy;
            zamowienie.Naglowek.IdKontrahenta = 2;
            zamowienie.Naglowek.IdMagazynu = context.PodajIdMagazynu("MAG", idFirmy);
            zamowienie.Naglowek.NumerKlienta = "ZK/1/25";
            zamowienie.Naglowek.NumFormat = "JALLELIX #####/$$";
            zamowienie.Naglowek.Data = new DateTime(2025, 3, 5);
            zamowienie.Naglowek.DataRealizacji = new DateTime(2025, 3, 10);
            zamowienie.Naglowek.Uwagi = "Dostawa rano";
            // The VAT code of article 1 comes from the database and the item check below expects
            // it to be 23, while article 4 gets 5 set by hand.
            zamowienie.Pozycje.Add(new PozycjaType { IdArtykulu = 1, NazwaArtykulu = "Farba biała 1 l", Ilosc = 5m, Jednostka = "szt.", CenaNetto = 10.5m, KodVat = context.PodajKodVatDlaArtykulu(1) });
            zamowienie.Pozycje.Add(new PozycjaType { IdArtykulu = 4, NazwaArtykulu = "Mąka pszenna 1 kg", Ilosc = 2.5m, Jednostka = "kg", CenaNetto = 4m, KodVat = "5" });

            var service = new ZamowienieServiceFabryka(connectionString).Create();

            // The validation messages are joined into the failure text, so a refused order shows
            // its reasons.
            Assert.True(service.DodajZamowienie(zamowienie), string.Join("; ", service.ValidationMessages.Select(m => m.ErrorMessage)));
            var naglowek = StandIn.Read("select * from ZAMOWIENIE where NR_ZAM_KLIENTA = 'ZK/1/25'").Rows.Cast<DataRow>().Single();
            Assert.Matches(@"^JALLELIX \d{5}/25$", (string)naglowek["NUMER"]);
            // Worked total: 5 x 10.5 + 2.5 x 4 = 52.5 + 10 = 62.5 in WARTOSC_NETTO. The date
            // columns go through Convert.ToInt64 and are compared with the header's Clarion
            // values, not with the DateTime values set above.
            Assert.Equal(new object[] { 1, 2, 1, zamowienie.Naglowek.DataClarion, zamowienie.Naglowek.DataRealizacjiClarion, 10, "Dostawa rano", 62.5m },
                new[] { naglowek["ID_FIRMY"], naglowek["ID_KONTRAHENTA"], naglowek["ID_MAGAZYNU"], Convert.ToInt64(naglowek["DATA"]), Convert.ToInt64(naglowek["DATA_REALIZACJI"]),
                    naglowek["TRYBREJESTRACJI"], naglowek["UWAGI"], naglowek["WARTOSC_NETTO"] });
            var pozycje = StandIn.Read("select p.ID_ARTYKULU, p.ZAMOWIONO, p.JEDNOSTKA, p.CENA_NETTO, p.KOD_VAT from POZYCJA_ZAMOWIENIA p join ZAMOWIENIE z on z.ID_ZAMOWIENIA = p.ID_ZAMOWIENIA where z.NR_ZAM_KLIENTA = 'ZK/1/25' order by p.ID_ARTYKULU");
            // The 0.## format drops trailing zeros, so 10.5 prints as 10.5 and 4 as 4. The
            // invariant culture keeps the dot as the decimal separator whatever the machine's
            // culture.
            Assert.Equal(new[] { "1 5 szt. 10.5 23", "4 2.5 kg 4 5" },
                pozycje.Rows.Cast<DataRow>().Select(r => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:0.##} {2} {3:0.##} {4}", r.ItemArray)));
        }

        [Fact]
        public void OrderWithUnknownArticleIsRefusedAndNothingIsWritten()
        {
            string connectionString = StandIn.Start();
            var zamowienie = new ZamowienieType();
            zamowienie.Naglowek.IdFirmy = 1;
            zamowienie.Naglowek.IdKontrahenta = 1;
            zamowienie.Naglowek.IdMagazynu = 1;
            zamowienie.Naglowek.NumerKlienta = "ZK/2/25";
            zamowienie.Pozycje.Add(new PozycjaType { IdArtykulu = 999, NazwaArtykulu = "Nieznany", Ilosc = 1m, Jednostka = "szt." });

            var service = new ZamowienieServiceFabryka(connectionString).Create();

            // Article 999 is absent from the database, so the order is refused during validation.
            Assert.False(service.DodajZamowienie(zamowienie));
            Assert.Contains("Brak w bazie danych artykułu Nieznany id:999", service.ValidationMessages.Select(m => m.ErrorMessage));
            // No header under this client number shows that the refusal comes before anything is
            // written.
            Assert.Equal(0, StandIn.Read("select * from ZAMOWIENIE where NR_ZAM_KLIENTA = 'ZK/2/25'").Rows.Count);
        }

        [Fact]
        public void FactoryPicksTheServiceOfTheDatabaseVersion()
        {
            var fabryka = new ZamowienieServiceFabryka(StandIn.Start());
            Assert.IsType<ZamowieniaService85xx>(fabryka.Create());

            // The version is read once, when the factory is built; other versions are set in its place.
            var wersja = typeof(ZamowienieServiceFabryka).GetField("_wersjaBazy", BindingFlags.NonPublic | BindingFlags.Instance);
            // The private field _wersjaBazy is overwritten by reflection, and each Create after it
            // picks the class for the new string: 7.90.2 gives the 7.9x service and 9.10.0 gives
            // the 8.5x one.
            wersja.SetValue(fabryka, "7.90.2");
            Assert.IsType<ZamowieniaService79xx>(fabryka.Create());
            wersja.SetValue(fabryka, "9.10.0");
            Assert.IsType<ZamowieniaService85xx>(fabryka.Create());
            // The factory beside the 8.3x service gives it only to 8.31.0.
            Assert.IsType<ZamowieniaService85xx>(new ZamowieniaServiceFabryka(StandIn.Start()).Create());
        }

        [Theory]
        [InlineData(typeof(ZamowieniaService77xx))]
        [InlineData(typeof(ZamowieniaService78xx))]
        [InlineData(typeof(ZamowieniaService79xx))]
        [InlineData(typeof(ZamowieniaService83xx))]
        public void OrderWhoseWriteIsRolledBackIsRefused(Type wersja)
        {
            // Each versioned service is built through its parameterless constructor and gets its
            // connection string directly, skipping the factory's version check.
            var service = (ZamowienieServiceBase)Activator.CreateInstance(wersja);
            service.ConnectionString = StandIn.Start();
            var zamowienie = new ZamowienieType();
            zamowienie.Naglowek.IdFirmy = 1;
            zamowienie.Naglowek.IdKontrahenta = 99;
            zamowienie.Naglowek.IdMagazynu = 1;
            zamowienie.Naglowek.NumerKlienta = "ZK/3/25";
            zamowienie.Pozycje.Add(new PozycjaType { IdArtykulu = 1, NazwaArtykulu = "Farba biała 1 l", Ilosc = 1m, Jednostka = "szt." });

            // The database refuses the header of a client it does not hold.
            Assert.False(service.DodajZamowienie(zamowienie));
            // StartsWith is used because the rollback message carries more text after the client
            // number.
            Assert.Contains(service.ValidationMessages, m => m.ErrorMessage.StartsWith("Wycofano zamówienie nr Klienta: ZK/3/25."));
        }

        [Fact]
        public void MobileOrderWhoseWriteFailsIsRefusedWithOnlyItsOwnMessage()
        {
            var service = new ZamowienieServiceFabrykaMobile(StandIn.Start()).Create();
            var bezFirmy = new ZamowienieTypeMobile();
            var zamowienie = new ZamowienieTypeMobile();
            zamowienie.NaglowekMobile.CompId = 1;
            zamowienie.NaglowekMobile.DateMod = zamowienie.NaglowekMobile.IssueDate = new DateTime(2025, 3, 5);

            // A mobile order with no company set is refused first; the single-message check below
            // shows its messages are not carried into the next call.
            Assert.False(service.DodajZamowienieMobile(bezFirmy));
            // The stand-in holds no mobile procedures, so the write of the header fails.
            Assert.False(service.DodajZamowienieMobile(zamowienie));
            Assert.Equal(new[] { "Błąd przy dodawaniu zamówienia" }, service.ValidationMessages.Select(m => m.ErrorMessage));
        }

        [Fact]
        public void OrderTotalsKeepTheirFractions()
        {
            using (var connection = new SqlConnection(StandIn.Start()))
            {
                connection.Open();
                var context = new SqlContext(connection, connection.BeginTransaction());
                // Both procedures use the one connection and transaction in context, so the totals
                // see the position just added.
                db_85xx.RM_DodajZamowienie_Server(context, 1, 2, 1, 1, 0, 0, 0, "Netto", 1, out long docId);
                db_85xx.RM_DodajPozycjeZamowienia_Server(context, out long posId, docId, 1, "23", 3m, 0m, 0m, 0m, 10.25m, 12.61m, 0m, 0m, 1m, "szt.", 0m, "", 0, 0, 0);

                db_85xx.RM_SumujZamowienie_Server(context, docId, out var netto, out var brutto, out var nettoWal, out var bruttoWal);
                // Worked totals: 3 x 10.25 = 30.75 net and 3 x 12.61 = 37.83 gross, both kept to
                // the cent, while the currency totals stay 0. The 8.7x procedure must give the
                // same four values.
                Assert.Equal(new[] { 30.75m, 37.83m, 0m, 0m }, new decimal[] { netto, brutto, nettoWal, bruttoWal });
                db_87xx.RM_SumujZamowienie_Server(context, docId, out netto, out brutto, out nettoWal, out bruttoWal);
                Assert.Equal(new[] { 30.75m, 37.83m, 0m, 0m }, new decimal[] { netto, brutto, nettoWal, bruttoWal });
                // Rolling back removes the order and position, so other tests reading the shared
                // database do not see them.
                context.Transaction.Rollback();
            }
        }
    }
}
