/*
 * Lists which price kinds an export includes, from both down to none.
 */
namespace JALLELIX.Common.Helpers
{
    public enum PriceExportMode
    {
        SalesAndPurchase = 0,

        PurchaseOnly = 1,

        PurchaseAsSales = 2,

        NoPrices = 3
    }
}
