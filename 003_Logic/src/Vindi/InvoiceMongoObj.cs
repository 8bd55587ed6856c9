using Payment.API.Vindi.Data.Invoices;

namespace Logic.Vindi
{
    /// <summary>
    /// The MongoDB mirror of a bill's invoice, under the bill id (null resource: the bill has no invoice yet).
    /// </summary>
    public class InvoiceMongoObj
    {
        public int Id { get; set; }

        public InvoicesResource InvoicesResource { get; set; }
    }
}
