using JallelixConf = JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Types.Orders;
using System.Collections.Generic;
using JALLELIX.Orders.DAL;

namespace JALLELIX.Orders
{
    /// <summary>
    /// Base for order import; validation here blocks the version-specific write.
    /// </summary>
    public abstract class ZamowienieServiceBase
    {
        public string ConnectionString { get; set; }
        public List<ValidationError> ValidationMessages = new List<ValidationError>();

        private ZamowienieType _zamowienie;
        /// <summary>
        /// Messages are not cleared between calls, so an instance that has rejected one order
        /// rejects every later one.
        /// </summary>
        public bool DodajZamowienie(ZamowienieType zamowienie)
        {
            _zamowienie = zamowienie;
            Validate();
            if (ValidationMessages.Count > 0)
            {
                return false;
            }
            DodajZamowienieSerwer(_zamowienie);
            return true;
        }

        protected abstract void DodajZamowienieSerwer(ZamowienieType zamowienie);

        protected virtual void Validate()
        {
            var context = new DataContext(ConnectionString);
            // Allows at most 10 characters; a null NumerKlienta throws here instead of adding a
            // message.
            if (_zamowienie.Naglowek.NumerKlienta.Length > 10) ValidationMessages.Add(new ValidationError("NUMER", "Numer zamówienia nie może mieć więcej niż 10 znaków"));

            // An IdFirmy of 0 counts as missing.
            if (_zamowienie.Naglowek.IdFirmy == 0) ValidationMessages.Add(new ValidationError("", "Brak informacji o Id firmy w nagłówku przesłanego dokumentu"));

            foreach (var pozycjaZam in _zamowienie.Pozycje)
            {
                // An IdArtykulu of 0 counts as missing; the message names the item by Ordinal.
                if (pozycjaZam.IdArtykulu == 0) ValidationMessages.Add(new ValidationError("ID ARTYKULU", "Brak id artykułu na pozycji: " + pozycjaZam.Ordinal));
            }
        }
    }
}
