/*
 * Reads the ExceptionManufacturer setting, upper-cases it, removes spaces and splits on commas
 * without empty entries, so "ab, c,,d" gives AB, C, D.
 */
namespace JALLELIX.Common.Helpers
{
    using JALLELIX.Common;
    using System;

    public class Split
    {
        public string[] SprWyjatkuProducentow()
        {
            string[] separator;
            string listaWyjatkuProd;
            listaWyjatkuProd = JallelixConf.Configuration.ExceptionManufacturer.ToUpper().Replace(" ", "");
            separator = new string[] { "," };
            return listaWyjatkuProd.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
