using JallelixConf = JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Types.Orders;
using System.Collections.Generic;
using JALLELIX.Orders.DAL;

namespace JALLELIX.Orders
{
    /// <summary>
    /// Base for order import; validation here blocks the version-specific write.
    /// </summary>
    public abstract partial class ZamowienieServiceBase
    {
        /// <summary>
        /// Checks of the client's order number and of the items' article ids, run by Validate.
        /// </summary>
        private void ValidateNumerIArtykuly()
        {
            // Allows at most 10 characters; a null NumerKlienta throws here instead of adding a
            // message.
            if (_zamowienie.Naglowek.NumerKlienta.Length > 10) ValidationMessages.Add(new ValidationError("NUMER", "Numer zamówienia nie może mieć więcej niż 10 znaków"));

            foreach (var pozycjaZam in _zamowienie.Pozycje)
            {
                // An IdArtykulu of 0 counts as missing; the message names the item.
                if (pozycjaZam.IdArtykulu == 0) ValidationMessages.Add(new ValidationError("ID ARTYKULU", "Brak id artykułu na pozycji: " + pozycjaZam.NazwaArtykulu));
            }
        }
    }
}
