/*
 * Plain header record for a mobile order: document identifier, number, issue date, net and gross
 * worth, remarks, user and customer, plus CompId, WarId, DateMod and DelInd.
 */
namespace JALLELIX.Common.Types.Orders
{
    using System;

    public class NaglowekTypeMobile
    {
        public long CompId { get; set; }
        public long WarId { get; set; }
        public DateTime DateMod { get; set; }
        public int DelInd { get; set; }
        public string DocumentId { get; set; }
        public string Number { get; set; }
        public DateTime IssueDate { get; set; }
        public decimal WorthNet { get; set; }
        public decimal WorthGross { get; set; }
        public string Remarks { get; set; }
        public string UserId { get; set; }
        public long CustomerId { get; set; }
    }
}
