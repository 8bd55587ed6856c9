/*
 * Wraps a single invoice under the "invoice" key for one-item gateway replies. FromJson unwraps it
 * into the Invoices property, and ToJson writes the same shape back.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Invoices
{
    /// <summary>
    /// Single-invoice envelope; the invoice sits under the JSON key "invoice" and is exposed as Invoices.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class InvoicesSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty invoice, so Invoices is non-null after parsing even when "invoice" is
        /// missing or null.
        /// </summary>
        private InvoicesResource _invoice { get; set; } = new InvoicesResource();

        /// <summary>
        /// The JSON key is singular while the property name is plural, and the name raised in
        /// PropertyChanged is "Invoices".
        /// </summary>
        [JsonProperty("invoice", NullValueHandling = NullValueHandling.Ignore)]
        public InvoicesResource Invoices
        {
            get { return _invoice; }
            set
            {
                if (_invoice != value)
                {
                    _invoice = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static InvoicesSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<InvoicesSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
