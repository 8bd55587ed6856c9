/*
 * Reads the bill list, whose array sits under "bills", into an observable collection that raises
 * PropertyChanged when the whole collection is replaced.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Bills
{
    /// <summary>
    /// List envelope for bills; the array arrives under the JSON key "bills".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BillsCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Private auto-property used as the backing store. It has no JsonProperty, so under OptIn
        /// it is never serialized itself, and it starts null until "bills" is read or Bills is set.
        /// </summary>
        private ObservableCollection<BillsResource> _bills { get; set; }

        [JsonProperty("bills", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<BillsResource> Bills
        {
            get { return _bills; }
            set
            {
                if (_bills != value)
                {
                    _bills = value;
                    // CallerMemberName fills in "Bills", the setter's property name, so the event
                    // carries the public name rather than the backing one.
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static BillsCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<BillsCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
