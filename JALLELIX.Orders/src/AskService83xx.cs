/*
 * Picks an ASK writer from the database version and writes one ASK query, header then items, in a
 * single SQL transaction. AskServiceFabryka reads the version once when it is built, and Create
 * turns it into a new AskService83xx with the connection string set; both map entries name that
 * class, so every version gets it. AskServiceBase.DodajAsk validates and then calls
 * DodajAskSerwer, which inserts the header and each item before one Commit. An exception inside
 * the try is logged, added to ValidationMessages and followed by a rollback, so DodajAsk returns
 * false instead of throwing.
 */
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Data.SqlClient;
using JALLELIXHelper = JALLELIX.Common.Helpers;

namespace JALLELIX.Orders
{
    public class AskServiceFabryka
    {
        private string _connectionString;
        private string _wersjaBazy;

        /// <summary>
        /// Keys are compared to the version text exactly. "default" is the fallback and must stay
        /// in the map, or Create throws KeyNotFoundException for any version that is not listed.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Type> services =
            new System.Collections.Generic.Dictionary<string, Type>
            {
                {"8.31.0", typeof(AskService83xx)},
                {"default", typeof(AskService83xx)}
            };

        public AskServiceFabryka(string connectionString)
        {
            _connectionString = connectionString;
            var context = new DataContext(connectionString);
            // The version is read here, once per factory. A factory kept across a database upgrade
            // still chooses by the old version.
            _wersjaBazy = context.WersjaBazy();
        }

        public AskServiceBase Create()
        {
            Type requestedType;
            if (services.ContainsKey(_wersjaBazy))
            {
                requestedType = services[_wersjaBazy];
            }
            else
            {
                // Any version text not in the map, e.g. "8.50.0", ends up here.
                requestedType = services["default"];
            }
            // Activator.CreateInstance needs a public parameterless constructor on the mapped
            // type, and the cast needs that type to derive from AskServiceBase.
            var service = (AskServiceBase)Activator.CreateInstance(requestedType);
            // Validate, PoprawBledyAsk and DodajAskSerwer all read ConnectionString, so it has to
            // be set before DodajAsk is called.
            service.ConnectionString = _connectionString;

            return service;
        }
    }

    public class AskService83xx : AskServiceBase
    {
        protected override void DodajAskSerwer(Common.Types.Ask.AskType ask)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                // Open and BeginTransaction run before the try. A failure to connect is not caught
                // here; it leaves DodajAsk as an exception rather than as a message.
                connection.Open();
                var transaction = connection.BeginTransaction();

                var context = new SqlContext(connection, transaction);

                try
                {
                    // The header goes first. The items below carry the same IdAsk, which Validate
                    // copied into each one.
                    db_Ask_83xx.JALLELIX_DodajAsk(context, ask.Naglowek.IdFirmy, ask.Naglowek.IdAsk, ask.Naglowek.Data_Od, ask.Naglowek.Data_Do, ask.Naglowek.Producent);
                    foreach (var pozycjaAsk in ask.Pozycje)
                    {
                        // Validate only checks that Id_Aso is not empty. Text such as "12A" makes
                        // long.Parse throw here, which takes the catch path and rolls back the
                        // header already inserted.
                        db_Ask_83xx.JALLELIX_DodajPozycjeAsk(context, pozycjaAsk.Id_Ask, long.Parse(pozycjaAsk.Id_Aso), pozycjaAsk.SymbolMagazynu, pozycjaAsk.Id_Kat_Aso, pozycjaAsk.Zrodlo_Cel, pozycjaAsk.Nazwa);
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JALLELIXHelper.JallelixLogger.Error("Błąd przy dodawaniu zapytania ASK", ex);
                    // Added whether or not the rollback below succeeds; the text tells the operator
                    // the file was marked .ERR and how to retry it.
                    ValidationMessages.Add(new ValidationError("", "Wycofano import pliku ASK.txt IdAsk " + ask.Naglowek.IdAsk + ". Plik ASK oznaczono rozszerzeniem .ERR, nie będzie dalej przetwarzany. Wyeliminuj problem i zmień rozszerzenie na .txt by ponowić próbę wczytania pliku."));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        // A failed rollback is only logged; the message above already refuses
                        // the file.
                        JALLELIXHelper.JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
