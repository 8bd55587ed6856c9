/*
 * Describes one invoice as returned by the gateway, nesting the full bill and customer objects
 * rather than just their ids. In opt-in mode Newtonsoft fills each property through its
 * JsonProperty name. Every setter compares the new value with the old one and calls
 * RaisePropertyChanged only on a difference, so subscribers get one event per real change.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Customers;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Invoices
{
    /// <summary>
    /// A service invoice (NFS-e) issued for a bill.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class InvoicesResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _status { get; set; }
        /// <summary>
        /// Stored as the text received, and nothing here checks its form.
        /// </summary>
        private string _url { get; set; }
        private string _created_at { get; set; }
        /// <summary>
        /// The nested objects are parsed in full when present and stay null when the reply omits
        /// them.
        /// </summary>
        private BillsResource _bill { get; set; }
        private ClientResource _customer { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("url")]
        public string Url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get { return _created_at; }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("bill")]
        public BillsResource Bill
        {
            get { return _bill; }
            set
            {
                if (_bill != value)
                {
                    // For Bill and Customer the != check compares references, so replacing the
                    // object with an equal copy still raises an event.
                    _bill = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("customer")]
        public ClientResource Customer
        {
            get { return _customer; }
            set
            {
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Serializes the invoice on its own, without the "invoice" wrapper key that
        /// InvoicesSingleResource adds. The nested bill and customer are written too, and null ones
        /// appear as null because these properties do not ignore nulls.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static InvoicesResource FromJson(string data) { return JsonConvert.DeserializeObject<InvoicesResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
