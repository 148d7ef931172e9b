namespace JALLELIX.Common.Helpers
{
    using System;

    /// <summary>
    /// Applies the price setting to one manufacturer's prices: PriceRange, or PriceRange2 for the
    /// manufacturers listed in ExceptionManufacturer, the same switch MapperRPS applies to its
    /// items.
    /// </summary>
    public class PriceSettingsResolver
    {
        /// <summary>
        /// Sales price by default, purchase price in its place for "Ceny zakupu w cenie
        /// sprzedaży", and 0 when sales prices are not exported.
        /// </summary>
        public decimal ResolveValue(string producerId, decimal salesPrice, decimal purchasePrice)
        {
            switch (GetMode(producerId))
            {
                case PriceExportMode.PurchaseAsSales:
                    return purchasePrice;
                case PriceExportMode.PurchaseOnly:
                case PriceExportMode.NoPrices:
                    return 0;
                default:
                    return salesPrice;
            }
        }

        /// <summary>
        /// False where ResolveValue gives 0 in place of a price.
        /// </summary>
        public bool ShouldExportPrices(string producerId)
        {
            PriceExportMode mode = GetMode(producerId);
            return mode != PriceExportMode.PurchaseOnly && mode != PriceExportMode.NoPrices;
        }

        private PriceExportMode GetMode(string producerId)
        {
            // As in MapperRPS, the list and the id are compared upper-cased with spaces removed, and
            // any value other than the three listed leaves the sales price.
            string[] wyjatki = (JallelixConf.Configuration.ExceptionManufacturer ?? string.Empty).ToUpper().Replace(" ", "").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string priceRange = Array.IndexOf(wyjatki, producerId.ToUpper().Replace(" ", "")) >= 0 ? JallelixConf.Configuration.PriceRange2 : JallelixConf.Configuration.PriceRange;
            switch (priceRange)
            {
                case "Ceny zakupu":
                    return PriceExportMode.PurchaseOnly;
                case "Ceny zakupu w cenie sprzedaży":
                    return PriceExportMode.PurchaseAsSales;
                case "Bez cen":
                    return PriceExportMode.NoPrices;
                default:
                    return PriceExportMode.SalesAndPurchase;
            }
        }
    }
}
