/*
 * Runs the shared flow for a mobile order. DodajZamowienieMobile stores the order, clears old
 * messages, validates it and, if nothing was reported, hands it to DodajZamowienieSerwerMobile.
 * The result is whether ValidationMessages is still empty after the write, so a writer signals
 * failure by adding a message.
 */
using JALLELIX.Common.Types.Orders;
using JALLELIX.Orders.DAL;
using System.Collections.Generic;

namespace JALLELIX.Orders
{
    public abstract class ZamowienieServiceBaseMobile
    {
        public string ConnectionStringMobile { get; set; }
        public List<ValidationError> ValidationMessages = new List<ValidationError>();

        private ZamowienieTypeMobile _zamowienieMobile;
        /// <summary>
        /// Returns false when validation fails, or when the writer adds messages after a failed
        /// write.
        /// </summary>
        public bool DodajZamowienieMobile(ZamowienieTypeMobile zamowienieMobile)
        {
            _zamowienieMobile = zamowienieMobile;
            ValidationMessages.Clear();
            Validate();
            if (ValidationMessages.Count > 0)
            {
                return false;
            }
            DodajZamowienieSerwerMobile(_zamowienieMobile);
            return ValidationMessages.Count == 0;
        }

        protected abstract void DodajZamowienieSerwerMobile(ZamowienieTypeMobile zamowienieMobile);

        protected virtual void Validate()
        {
            var context = new DataContext(ConnectionStringMobile);

            // A CompId of 0 counts as missing and stops the order before any write.
            if (_zamowienieMobile.NaglowekMobile.CompId == 0) ValidationMessages.Add(new ValidationError("", "Brak informacji o Id firmy w nagłówku przesłanego dokumentu"));

            foreach (var pozycjaZam in _zamowienieMobile.PozycjeMobile)
            {
            }
        }
    }
}
