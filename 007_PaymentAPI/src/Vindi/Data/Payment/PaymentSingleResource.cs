/*
 * Wraps a single payment method under the payment_method key, so that FromJson can read a one-item
 * API response and ToJson can write one. The inner PaymentResource holds all the fields; this type
 * only adds the envelope and change notification.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Payment.API.Vindi.Data.Payment
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty PaymentResource, so Payment is non-null after construction. With
        /// NullValueHandling.Ignore, a missing or null payment_method in the JSON leaves this empty
        /// instance in place instead of null.
        /// </summary>
        private PaymentResource _payment = new PaymentResource();

        [JsonProperty("payment_method", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public PaymentResource Payment
        {
            get
            {
                return _payment;
            }
            set
            {
                // Reference comparison: assigning the same instance again raises nothing, and any
                // other instance raises PropertyChanged even if its contents match.
                if (_payment != value)
                {
                    _payment = value;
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

        public static PaymentSingleResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentSingleResource>(data);
        }
        #endregion Methods

        /// <summary>
        /// The local copy keeps the null check and the invocation on the same delegate.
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
