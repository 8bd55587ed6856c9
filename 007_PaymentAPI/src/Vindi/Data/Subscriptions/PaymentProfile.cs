/*
 * Models a stored payment profile: holder name, registry code, bank branch and account, card
 * expiration, first six and last four card digits, a token, a creation time and a nested
 * PaymentCompany. The shape matches PaymentMethod. Private backing properties hold the state, and
 * public properties tagged with JSON keys guard each write with an inequality check and raise
 * PropertyChanged. ToJson and FromJson convert with default Json.NET settings. Dates and codes
 * stay raw strings; nothing here parses or checks their format.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Customers;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    ///   Gateway de pagamento
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentProfile : INotifyPropertyChanged
    {
        #region Private Property

        /// <summary>
        /// Under OptIn serialization these untagged backing properties never appear in JSON
        /// themselves; only the public wrappers below do.
        /// </summary>
        private int _id { get; set; }
        private string _holder_name { get; set; }
        private string _registry_code { get; set; }
        private string _bank_branch { get; set; }
        private string _bank_account { get; set; }
        private string _card_expiration { get; set; }
        /// <summary>
        /// Card digits are modeled only as the first six and last four, each as a string, so
        /// leading zeros survive the round trip.
        /// </summary>
        private string _card_number_first_six { get; set; }
        private string _card_number_last_four { get; set; }
        private string _token { get; set; }
        private string _created_at { get; set; }
        private PaymentCompany _payment_company { get; set; }
        #endregion
        #region Public Property
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Writes that keep the same value are dropped: assigning 10 to an Id already at 10
                // raises nothing, while 9 to 10 raises PropertyChanged with "Id".
                if (this._id != value)
                {
                    this._id = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("holder_name")]
        public string HolderName
        {
            get
            {
                return this._holder_name;
            }
            set
            {
                if (this._holder_name != value)
                {
                    this._holder_name = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("registry_code")]
        public string RegistryCode
        {
            get
            {
                return this._registry_code;
            }
            set
            {
                if (this._registry_code != value)
                {
                    this._registry_code = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("bank_branch")]
        public string BankBranch
        {
            get
            {
                return this._bank_branch;
            }
            set
            {
                if (this._bank_branch != value)
                {
                    this._bank_branch = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("bank_account")]
        public string BankAccount
        {
            get
            {
                return this._bank_account;
            }
            set
            {
                if (this._bank_account != value)
                {
                    this._bank_account = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("card_expiration")]
        public string CardExpiration
        {
            get
            {
                return this._card_expiration;
            }
            set
            {
                if (this._card_expiration != value)
                {
                    this._card_expiration = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("card_number_first_six")]
        public string CardNumberFirstSix
        {
            get
            {
                return this._card_number_first_six;
            }
            set
            {
                if (this._card_number_first_six != value)
                {
                    this._card_number_first_six = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("card_number_last_four")]
        public string CardNumberLastFour
        {
            get
            {
                return this._card_number_last_four;
            }
            set
            {
                if (this._card_number_last_four != value)
                {
                    this._card_number_last_four = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Token is an ordinary tagged property, so ToJson includes it in its output like every
        /// other key.
        /// </summary>
        [JsonProperty("token")]
        public string Token
        {
            get
            {
                return this._token;
            }
            set
            {
                if (this._token != value)
                {
                    this._token = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get
            {
                return this._created_at;
            }
            set
            {
                if (this._created_at != value)
                {
                    this._created_at = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_company")]
        public PaymentCompany PaymentCompany
        {
            get
            {
                return this._payment_company;
            }
            set
            {
                // For the nested PaymentCompany this is reference inequality unless that type
                // overloads !=. A different instance with equal contents therefore still counts as
                // a change and raises PropertyChanged.
                if (this._payment_company != value)
                {
                    this._payment_company = value;
                    this.RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region Interface

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Default settings write unset strings and a null PaymentCompany as JSON null rather than
        /// omitting them, and write Id as 0 when it was never set.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Keys without a matching JsonProperty are skipped by default, and malformed JSON makes
        /// Json.NET throw rather than return a partial object.
        /// </summary>
        public static PaymentProfile FromJson(string data) { return JsonConvert.DeserializeObject<PaymentProfile>(data); }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, such as "HolderName". The local
        /// copy keeps the null check and the invocation on the same delegate.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
