/*
 * Wraps one customer for JSON exchange. FromJson reads the envelope, Clients exposes the inner
 * ClientResource, and ToJson writes it back under the same key.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// Single-customer envelope; the customer sits under the JSON key "customer" and is exposed as Clients.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ClientSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty ClientResource, and a missing or null "customer" key keeps that
        /// instance. An absent customer therefore appears as one with Id 0 rather than as null.
        /// </summary>
        private ClientResource _customer { get; set; } = new ClientResource();

        [JsonProperty("customer", NullValueHandling = NullValueHandling.Ignore)]
        public ClientResource Clients
        {
            get { return _customer; }
            set
            {
                // Compares references, so reassigning the same instance raises nothing.
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ClientSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<ClientSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
