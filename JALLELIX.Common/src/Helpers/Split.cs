namespace JALLELIX.Common.Helpers
{
    using JALLELIX.Common;
    using System;

    public class Split
    {
        public string[] SprWyjatkuProducentow()
        {
            string[] temp;
            string[] SprWyjatkuProducentow;
            string charSeparator;
            // Exception list is uppercased with spaces removed, so "abc, De" gives ABC and DE.
            charSeparator = JallelixConf.Configuration.ExceptionManufacturer.ToUpper().ToString().Replace(" ", "");
            temp = new string[] { "," };
            // Empty entries are dropped, so an empty setting gives an empty array.
            SprWyjatkuProducentow = charSeparator.Split(temp, StringSplitOptions.RemoveEmptyEntries);
            return SprWyjatkuProducentow;
        }
    }
}
