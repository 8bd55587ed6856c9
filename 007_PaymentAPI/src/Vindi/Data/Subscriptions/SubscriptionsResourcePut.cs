/*
 * Describes a narrower subscription payload than SubscriptionsResourcePost: only a code, payment
 * method code, installments, billing trigger type and day, a payment profile and metadata. It has
 * no plan, customer, date, cycle or product fields, so none of those keys appear in its JSON.
 * Properties follow the same guarded-setter and PropertyChanged pattern. ToJson writes all seven
 * keys, with nulls for anything unset.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using static Payment.API.Vindi.Services.SystemPaymentVindi;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    ///   Gateway de pagamento
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SubscriptionsResourcePut : INotifyPropertyChanged
    {
        #region Private Property
        /// <summary>
        /// This backing property is named code, without the leading underscore the others use; Code
        /// reads and writes it.
        /// </summary>
        private string code { get; set; }
        private string _payment_method_code { get; set; }
        /// <summary>
        /// Nullable, so an unset installment count is written as null rather than 0.
        /// </summary>
        private int? _installments { get; set; }
        private string _billing_trigger_type { get; set; }
        private int? _billing_trigger_day { get; set; }
        private PaymentProfilePost _payment_profile { get; set; }
        private Metadata _metadata { get; set; }
        #endregion

        #region Public Property
        [JsonProperty("code")]
        public string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                // Strings compare by value, so assigning an equal code again raises nothing.
                if (this.code != value)
                {
                    this.code = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_method_code")]
        public string PaymentMethodCode
        {
            get
            {
                return this._payment_method_code;
            }
            set
            {
                if (this._payment_method_code != value)
                {
                    this._payment_method_code = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("billing_trigger_type")]
        public string BillingTriggerType
        {
            get
            {
                return this._billing_trigger_type;
            }
            set
            {
                if (this._billing_trigger_type != value)
                {
                    this._billing_trigger_type = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("billing_trigger_day")]
        public int? BillingTriggerDay
        {
            get
            {
                return this._billing_trigger_day;
            }
            set
            {
                // null to 10 and 10 to null both count as changes; 10 to 10 does not.
                if (this._billing_trigger_day != value)
                {
                    this._billing_trigger_day = value;
                    this.RaisePropertyChanged();
                }
            }
        }
        
        [JsonProperty("installments")]
        public int? Installments
        {
            get
            {
                return this._installments;
            }
            set
            {
                if (this._installments != value)
                {
                    this._installments = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_profile")]
        public PaymentProfilePost paymentProfile
        {
            get
            {
                return this._payment_profile;
            }
            set
            {
                // Reference comparison unless PaymentProfilePost overloads !=, so a new instance
                // with identical contents still raises PropertyChanged.
                if (this._payment_profile != value)
                {
                    this._payment_profile = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("metadata")]
        public Metadata Metadata
        {
            get
            {
                return this._metadata;
            }
            set
            {
                if (this._metadata != value)
                {
                    this._metadata = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region Interface

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every tagged key is written, so properties left unset arrive as explicit nulls rather
        /// than missing keys.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static SubscriptionsResourcePut FromJson(string data) { return JsonConvert.DeserializeObject<SubscriptionsResourcePut>(data); }

        /// <summary>
        /// CallerMemberName supplies the property name, and the handler list is copied to a local
        /// before the null check.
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
