/*
 * Holds one bill or cheque entry: its due date, amount, paid flag, payment method and description.
 */
namespace Logic.Report
{
    using System;

    public class BillsDetails
    {
        public DateTime DueAtDate { get; set; }
        public decimal Value { get; set; }
        public bool Paid { get; set; }
        public string PaymentMethod { get; set; }
        public string Description { get; set; }
    }
}
