/*
 * Deserializes a customer list response. FromJson fills Customers from the "customers" array,
 * turning each element into a ClientResource, and ToJson writes the list back.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// List envelope for customers; the array arrives under the JSON key "customers".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ClientCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Not initialized, so Customers is null on a new object and stays null when the JSON lacks
        /// the key or holds "customers": null. Callers must null-check before iterating. An empty
        /// array yields an empty collection.
        /// </summary>
        private ObservableCollection<ClientResource> _customers { get; set; }

        [JsonProperty("customers", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<ClientResource> Customers
        {
            get { return _customers; }
            set
            {
                // Compares references only. Adding or removing items raises the collection's own
                // CollectionChanged, not this event.
                if (_customers != value)
                {
                    _customers = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ClientCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<ClientCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
