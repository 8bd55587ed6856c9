/*
 * Models a stored payment profile as returned by the payment API: holder and card or bank details,
 * a token, status, timestamps, and nested payment company, payment method and customer objects.
 * Each property writes a private backing property and raises PropertyChanged only when the value
 * differs, so a view bound to the profile refreshes once per real change. Under OptIn only the
 * JsonProperty attributes define the JSON shape, and the backing properties stay out of it.
 * PaymentProfileCollectionResource wraps a list of these, and FromJson and ToJson convert a single
 * profile.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Payment.API.Vindi.Data.Subscriptions;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Payment;

namespace Payment.API.Vindi.Data.PaymentProfiles
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentProfileResource : INotifyPropertyChanged
    {
        #region objetos
        private int _id { get; set; }
        /// <summary>
        /// Required.Default lets the id key be absent, which leaves 0. A JSON null for this int
        /// fails deserialization. The data-annotation [Required] is for validators, and an int
        /// always has a value, so 0 passes.
        /// </summary>
        [JsonProperty("id", Required = Required.Default)]
        [Required]
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _status { get; set; }
        [JsonProperty("status")]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // The string != compares contents, so an equal string assigned again raises
                // nothing. The same applies to every string property here.
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _holder_name { get; set; }
        [JsonProperty("holder_name")]
        public string HolderName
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

        private string _registry_code { get; set; }
        [JsonProperty("registry_code")]
        public string RegistryCode
        {
            get
            {
                return _registry_code;
            }
            set
            {
                if (_registry_code != value)
                {
                    _registry_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _bank_branch { get; set; }
        [JsonProperty("bank_branch")]
        public string BankBranch
        {
            get
            {
                return _bank_branch;
            }
            set
            {
                if (_bank_branch != value)
                {
                    _bank_branch = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _bank_account { get; set; }
        [JsonProperty("bank_account")]
        public string BankAccount
        {
            get
            {
                return _bank_account;
            }
            set
            {
                if (_bank_account != value)
                {
                    _bank_account = value;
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
        /// Holds only the first six digits, as a string, which keeps any leading zero that an
        /// integer type would drop.
        /// </summary>
        private string _card_number_first_six { get; set; }
        [JsonProperty("card_number_first_six")]
        public string CardNumberFirstSix
        {
            get
            {
                return _card_number_first_six;
            }
            set
            {
                if (_card_number_first_six != value)
                {
                    _card_number_first_six = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Holds only the last four digits, as a string, so for example "0042" keeps its leading
        /// zeros.
        /// </summary>
        private string _card_number_last_four { get; set; }
        [JsonProperty("card_number_last_four")]
        public string CardNumberLastFour
        {
            get
            {
                return _card_number_last_four;
            }
            set
            {
                if (_card_number_last_four != value)
                {
                    _card_number_last_four = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _token { get; set; }
        [JsonProperty("token")]
        public string Token
        {
            get
            {
                return _token;
            }
            set
            {
                if (_token != value)
                {
                    _token = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _type { get; set; }
        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _created_at { get; set; }
        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get
            {
                return _created_at;
            }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Kept as the string read from JSON. This type does no date parsing or comparison.
        /// </summary>
        private string _updated_at { get; set; }
        [JsonProperty("updated_at")]
        public string UpdatedAt
        {
            get
            {
                return _updated_at;
            }
            set
            {
                if (_updated_at != value)
                {
                    _updated_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The qualified name resolves, through the enclosing Payment.API.Vindi namespace, to the
        /// PaymentCompany class in the Payment data namespace. The property shares that type's
        /// name.
        /// </summary>
        private Data.Payment.PaymentCompany _payment_company { get; set; }
        [JsonProperty("payment_company")]
        public Data.Payment.PaymentCompany PaymentCompany
        {
            get
            {
                return _payment_company;
            }
            set
            {
                // Reference comparison: a newly read company with equal fields still raises
                // PropertyChanged.
                if (_payment_company != value)
                {
                    _payment_company = value;
                    RaisePropertyChanged();
                }
            }
        }

        private PaymentMethod _payment_method { get; set; }
        [JsonProperty("payment_method")]
        public PaymentMethod PaymentMethod
        {
            get
            {
                return _payment_method;
            }
            set
            {
                // Reference comparison, as for the other nested objects.
                if (_payment_method != value)
                {
                    _payment_method = value;
                    RaisePropertyChanged();
                }
            }
        }

        private ClientResource _customer { get; set; }
        [JsonProperty("customer")]
        public ClientResource Customer
        {
            get
            {
                return _customer;
            }
            set
            {
                // Reference comparison, as for the other nested objects.
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        /// <summary>
        /// Nested company, method and customer are written through their own attributes. Under
        /// default settings a null nested object is written as JSON null.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Json.NET assigns through the setters, but no handler can be attached to the new object
        /// yet, so nothing is notified. A JSON null literal returns null.
        /// </summary>
        public static PaymentProfileResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentProfileResource>(data);
        }
        #endregion Methods

        /// <summary>
        /// The local copy keeps the null test and the invocation on the same delegate.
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
