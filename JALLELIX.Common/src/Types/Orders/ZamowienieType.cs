/*
 * Pairs one order header with its line list, and the constructor creates both so neither starts
 * null.
 */
namespace JALLELIX.Common.Types.Orders
{
    using System.Collections.Generic;

    public class ZamowienieType
    {
        public ZamowienieType()
        {
            Naglowek = new NaglowekType();
            Pozycje = new List<PozycjaType>();
        }

        public NaglowekType Naglowek { get; set; }
        public List<PozycjaType> Pozycje { get; set; }
    }
}
