/*
 * Wraps the list form of the payment-profile response. FromJson reads the JSON array under
 * payment_profiles into an ObservableCollection of PaymentProfileResource items, and ToJson writes
 * it back. Under OptIn only that property is serialized. Swapping the collection raises
 * PropertyChanged, while item changes surface only through the collection's CollectionChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;

namespace Payment.API.Vindi.Data.PaymentProfiles
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentProfileCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until set or read from JSON, and it stays null when payment_profiles is missing or
        /// null, so callers must check before iterating.
        /// </summary>
        private ObservableCollection<PaymentProfileResource> _payment_profiles;

        /// <summary>
        /// Ignore drops a null collection from ToJson output and skips a JSON null on read.
        /// Required.Default allows the key to be absent.
        /// </summary>
        [JsonProperty("payment_profiles", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public ObservableCollection<PaymentProfileResource> PaymentProfiles
        {
            get
            {
                return _payment_profiles;
            }
            set
            {
                // Reference comparison: assigning the same collection again does nothing.
                if (_payment_profiles != value)
                {
                    _payment_profiles = value;
                    RaisePropertyChanged();
                }
            }
        }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static PaymentProfileCollectionResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentProfileCollectionResource>(data);
        }
        #endregion Methods

        /// <summary>
        /// Copies the event to a local so the check and the call see the same delegate.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
