/*
 * Builds the request body for creating an invoice. It holds only the bill id and serializes it
 * through ToJson as {"bill_id": n}.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Invoices
{
    /// <summary>
    /// Body of an invoice create: the bill to invoice.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class InvoicesResourcePost : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to 0, and with the default settings used here an unset BillId is still written
        /// as "bill_id": 0.
        /// </summary>
        private int _bill_id { get; set; }

        [JsonProperty("bill_id")]
        public int BillId
        {
            get { return _bill_id; }
            set
            {
                if (_bill_id != value)
                {
                    _bill_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// For a BillId of 42 this returns {"bill_id":42}, the compact form JsonConvert writes by
        /// default.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static InvoicesResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<InvoicesResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
