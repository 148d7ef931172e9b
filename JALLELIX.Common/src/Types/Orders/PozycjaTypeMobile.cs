/*
 * Plain line record for a mobile order: document id and number, product unique id, ordinal
 * position, quantity and unit, plus CompId, WarId, DateMod and DelInd.
 */
namespace JALLELIX.Common.Types.Orders
{
    using System;

    public class PozycjaTypeMobile
    {
        public long CompId { get; set; }
        public long WarId { get; set; }
        public DateTime DateMod { get; set; }
        public int DelInd { get; set; }
        public string DocumentId { get; set; }
        public string Number { get; set; }
        public string ProductUniqueId { get; set; }
        public int Ordinal { get; set; }
        public decimal Quantity { get; set; }
        public string UnitId { get; set; }
    }
}
