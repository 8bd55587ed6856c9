/*
 * Builds the request body for creating a payment profile from a card: holder name, expiry, full
 * card number, CVV, payment method and company codes, and the customer id. Unlike the other
 * resources, it has no JsonObject attribute and does not implement INotifyPropertyChanged.
 * Json.NET therefore uses its default opt-out mode: every public property is written under the key
 * from its JsonProperty, while the private backing properties are skipped. The setters still raise
 * PropertyChanged for anyone who subscribes to the event directly.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Data.Customers;

namespace Payment.API.Vindi.Data.PaymentProfiles
{
    public class PaymentProfileResourcePost
    {
        private string _holder_name { get; set; }
        [JsonProperty("holder_name")]
        public string Holder_name
        {
            get
            {
                return _holder_name;
            }
            set
            {
                if (_holder_name != value)
                {
                    _holder_name = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _card_expiration { get; set; }
        [JsonProperty("card_expiration")]
        public string CardExpiration
        {
            get
            {
                return _card_expiration;
            }
            set
            {
                if (_card_expiration != value)
                {
                    _card_expiration = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The full card number is a public property, so ToJson writes it in plain text into the
        /// returned string.
        /// </summary>
        private string _card_number { get; set; }
        [JsonProperty("card_number")]
        public string CardNumber
        {
            get
            {
                return _card_number;
            }
            set
            {
                if (_card_number != value)
                {
                    _card_number = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The CVV is written to the JSON output in plain text as well, so the string from ToJson
        /// must be handled like the card data itself.
        /// </summary>
        private string _card_cvv { get; set; }
        [JsonProperty("card_cvv")]
        public string CardCvv
        {
            get
            {
                return _card_cvv;
            }
            set
            {
                if (_card_cvv != value)
                {
                    _card_cvv = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _payment_method_code { get; set; }
        [JsonProperty("payment_method_code")]
        public string PaymentMethodCode
        {
            get
            {
                return _payment_method_code;
            }
            set
            {
                if (_payment_method_code != value)
                {
                    _payment_method_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _payment_company_code { get; set; }
        [JsonProperty("payment_company_code")]
        public string PaymentCompanyCode
        {
            get
            {
                return _payment_company_code;
            }
            set
            {
                if (_payment_company_code != value)
                {
                    _payment_company_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// An int, so an unset customer_id is serialized as 0 rather than left out. A JSON null on
        /// read fails deserialization.
        /// </summary>
        private int _customer_id { get; set; }
        [JsonProperty("customer_id")]
        public int CustomerId
        {
            get
            {
                return _customer_id;
            }
            set
            {
                if (_customer_id != value)
                {
                    _customer_id = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// The event exists without the interface, so code that looks for INotifyPropertyChanged
        /// will not find it on this type.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        /// <summary>
        /// No NullValueHandling is set, so under default settings any string left unset is written
        /// as JSON null.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A JSON null literal returns null, and malformed text throws a Json.NET exception.
        /// </summary>
        public static PaymentProfileResourcePost FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentProfileResourcePost>(data);
        }
        #endregion Methods

        /// <summary>
        /// Copies the delegate to a local, so an unsubscribe between the check and the call cannot
        /// produce a null call.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
