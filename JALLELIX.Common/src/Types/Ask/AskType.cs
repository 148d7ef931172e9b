/*
 * Groups one ASK header with its list of positions, and the constructor creates both so neither
 * starts null.
 */
namespace JALLELIX.Common.Types.Ask
{
    using System.Collections.Generic;

    public class AskType
    {
        public AskType()
        {
            Naglowek = new NaglowekType();
            Pozycje = new List<PozycjaType>();
        }

        public NaglowekType Naglowek { get; set; }
        public List<PozycjaType> Pozycje { get; set; }
    }
}
