/*
 * Holds the invoices array from a gateway list reply under the "invoices" key. PropertyChanged is
 * raised only when a different collection instance is assigned. Additions or removals inside the
 * collection are surfaced by the ObservableCollection's own CollectionChanged.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Invoices
{
    /// <summary>
    /// List envelope for invoices; the array arrives under the JSON key "invoices".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class InvoicesCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until it is set or parsed, and a reply without "invoices" leaves it null.
        /// </summary>
        private ObservableCollection<InvoicesResource> _invoices { get; set; }

        [JsonProperty("invoices", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<InvoicesResource> Invoices
        {
            get { return _invoices; }
            set
            {
                if (_invoices != value)
                {
                    _invoices = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With NullValueHandling.Ignore a null list is left out, so an envelope with no list
        /// serializes to {}.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static InvoicesCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<InvoicesCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
