/*
 * Pairs a mobile order header with its line list, both created by the constructor, so callers can
 * add lines right away.
 */
namespace JALLELIX.Common.Types.Orders
{
    using System.Collections.Generic;

    public class ZamowienieTypeMobile
    {
        public ZamowienieTypeMobile()
        {
            NaglowekMobile = new NaglowekTypeMobile();
            PozycjeMobile = new List<PozycjaTypeMobile>();
        }

        public NaglowekTypeMobile NaglowekMobile { get; set; }
        public List<PozycjaTypeMobile> PozycjeMobile { get; set; }
    }
}
