/*
 * Reads the charge list from the "charges" key into an observable collection. PropertyChanged is
 * raised only when the collection reference is swapped.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Charges
{
    /// <summary>
    /// List envelope for charges; the array arrives under the JSON key "charges".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChargesCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Left uninitialized, so Charges is null until the key is read with a non-null value or
        /// the property is set; loops over it need a null check.
        /// </summary>
        private ObservableCollection<ChargesResource> _charges { get; set; }

        [JsonProperty("charges", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<ChargesResource> Charges
        {
            get { return _charges; }
            set
            {
                // Assigning the same instance twice raises nothing. Editing its items raises only
                // the collection's own CollectionChanged.
                if (_charges != value)
                {
                    _charges = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ChargesCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<ChargesCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
