/*
 * Wraps the list form of the payment-method response. FromJson reads the JSON array under
 * payment_methods into an ObservableCollection of PaymentResource items, and ToJson writes it
 * back. Because of OptIn, only the attributed property takes part in JSON. Replacing the whole
 * collection raises PropertyChanged, while adding or removing items raises only the collection's
 * own CollectionChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;

namespace Payment.API.Vindi.Data.Payment
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts null and stays null when the key is missing or null in the JSON, so callers must
        /// check it before iterating.
        /// </summary>
        private ObservableCollection<PaymentResource> _payments;

        /// <summary>
        /// Ignore leaves a null collection out of ToJson output and skips a JSON null on read.
        /// Required.Default lets the key be missing.
        /// </summary>
        [JsonProperty("payment_methods", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public ObservableCollection<PaymentResource> Payment
        {
            get
            {
                return _payments;
            }
            set
            {
                if (_payments != value)
                {
                    _payments = value;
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

        public static PaymentCollectionResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentCollectionResource>(data);
        }
        #endregion Methods

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null dereference. CallerMemberName
        /// fills in the calling property, for example "Payment".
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
