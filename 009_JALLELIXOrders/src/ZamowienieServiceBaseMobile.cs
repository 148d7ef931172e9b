using JALLELIX.Common.Types.Orders;
using JALLELIX.Orders.DAL;
using System.Collections.Generic;

namespace JALLELIX.Orders
{
    /// <summary>
    /// Base for mobile order import; a subclass supplies the write, and validation here blocks it.
    /// </summary>
    public abstract class ZamowienieServiceBaseMobile
    {
        public string ConnectionStringMobile { get; set; }
        public List<ValidationError> ValidationMessages = new List<ValidationError>();

        private ZamowienieTypeMobile _zamowienieMobile;
        /// <summary>
        /// ValidationMessages is not cleared, so reusing one instance carries old errors forward
        /// and rejects later orders.
        /// </summary>
        public bool DodajZamowienieMobile(ZamowienieTypeMobile zamowienieMobile)
        {
            _zamowienieMobile = zamowienieMobile;
            Validate();
            if (ValidationMessages.Count > 0)
            {
                return false;
            }
            DodajZamowienieSerwerMobile(_zamowienieMobile);
            return true;
        }

        protected abstract void DodajZamowienieSerwerMobile(ZamowienieTypeMobile zamowienieMobile);

        protected virtual void Validate()
        {
            var context = new DataContext(ConnectionStringMobile);

            // A CompId of 0 is treated as a missing company id.
            if (_zamowienieMobile.NaglowekMobile.CompId == 0) ValidationMessages.Add(new ValidationError("", "Brak informacji o Id firmy w nagłówku przesłanego dokumentu"));

            // Items are looped over but not checked, so any item content passes validation.
            foreach (var pozycjaZam in _zamowienieMobile.PozycjeMobile)
            {
            }
        }
    }
}
