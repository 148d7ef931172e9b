/*
 * Writes one mobile order through the db_Mobile_78xx procedures in a single SQL transaction on
 * ConnectionStringMobile. The header and each item are inserted with the identifiers they already
 * carry, such as CompId and DocumentId, so no id passes from the header call to the items. Commit
 * runs only after the last item. Any exception inside the try is logged, reported with a generic
 * message and rolled back.
 */
using JALLELIX.Orders.DAL;
using JALLELIX.Orders.Types;
using System;
using System.Data.SqlClient;
using JALLELIXHelper = JALLELIX.Common.Helpers;

namespace JALLELIX.Orders
{
    public class ZamowieniaServiceMobile78xx : ZamowienieServiceBaseMobile
    {
        protected override void DodajZamowienieSerwerMobile(Common.Types.Orders.ZamowienieTypeMobile zamowienieMobile)
        {
            // Uses the mobile connection string, which must be set before DodajZamowienieMobile is
            // called.
            using (var connection = new SqlConnection(ConnectionStringMobile))
            {
                connection.Open();
                // Begun outside the try, so a failure to open or begin is not turned into a
                // message.
                var transaction = connection.BeginTransaction();

                var context = new SqlContext(connection, transaction);
                try
                {
                    // CustomerId is cast to decimal for this call. The other header fields pass
                    // through unchanged.
                    db_Mobile_78xx.KZ_DodajZamowienie_Mobile(context, zamowienieMobile.NaglowekMobile.CompId,
                        zamowienieMobile.NaglowekMobile.WarId, zamowienieMobile.NaglowekMobile.DateMod,
                        zamowienieMobile.NaglowekMobile.DelInd, zamowienieMobile.NaglowekMobile.DocumentId,
                        zamowienieMobile.NaglowekMobile.Number, zamowienieMobile.NaglowekMobile.IssueDate,
                        zamowienieMobile.NaglowekMobile.WorthNet, zamowienieMobile.NaglowekMobile.WorthGross,
                        zamowienieMobile.NaglowekMobile.Remarks, zamowienieMobile.NaglowekMobile.UserId,
                        (decimal)zamowienieMobile.NaglowekMobile.CustomerId);

                    foreach (var pozycjaZam in zamowienieMobile.PozycjeMobile)
                    {
                        // Each item passes its own CompId, DocumentId and Number, so its link to
                        // the header rests on those values matching the header's.
                        db_Mobile_78xx.KZ_DodajPozycjeZamowienia_Mobile(context, pozycjaZam.CompId, pozycjaZam.WarId,
                            pozycjaZam.DateMod, pozycjaZam.DelInd, pozycjaZam.DocumentId, pozycjaZam.Number,
                            pozycjaZam.ProductUniqueId, pozycjaZam.Ordinal, pozycjaZam.Quantity, pozycjaZam.UnitId);
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    JALLELIXHelper.JallelixLogger.Error("Błąd przy dodawaniu zamówienia", ex);
                    // The message gives no order number or file hint, unlike the desktop order
                    // writers.
                    ValidationMessages.Add(new ValidationError("", "Błąd przy dodawaniu zamówienia"));
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception exRollback)
                    {
                        JALLELIXHelper.JallelixLogger.Error("Nie udało się wycofać transakcji", exRollback);
                    }
                }
            }
        }
    }
}
