/*
 * Describes a subscription payload that refers to the plan and customer by id rather than by
 * nested objects. It also carries an optional code and start date, a payment method code,
 * installment and billing trigger settings, billing cycles, product items, a payment profile and
 * metadata. Nested data uses the ProductResourcePost and PaymentProfilePost types instead of the
 * ones SubscriptionsResource reads back. Callers fill the properties and call ToJson to produce
 * the JSON, and each setter still raises PropertyChanged on a real change.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Product;
using static Payment.API.Vindi.Services.SystemPaymentVindi;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    ///   Gateway de pagamento
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SubscriptionsResourcePost : INotifyPropertyChanged
    {
        #region Private Property
        private string _start_at { get; set; }
        /// <summary>
        /// PlanId and CustomerId are non-nullable ints, so ToJson always writes them, as 0 when
        /// never set, while the nullable counts below go out as null instead.
        /// </summary>
        private int _plan_id { get; set; }
        private int _customer_id { get; set; }
        private string _code { get; set; }
        private string _payment_method_code { get; set; }
        private int? _installments { get; set; }
        private string _billing_trigger_type { get; set; }
        private int? _billing_trigger_day { get; set; }
        private int? _billing_cycles { get; set; }
        /// <summary>
        /// Timestamps are tagged like every other property: sent when set, and written as JSON null
        /// when left unset.
        /// </summary>
        private string _created_at { get; set; }
        private string _updated_at { get; set; }
        /// <summary>
        /// Product items use ProductResourcePost rather than the ProdItemsResource list found on
        /// SubscriptionsResource.
        /// </summary>
        private List<ProductResourcePost> _product_items { get; set; }
        private PaymentProfilePost _payment_profile { get; set; }
        private Metadata _metadata { get; set; }

        #endregion
        #region Public Property
        [JsonProperty("plan_id")]
        public int PlanId
        {
            get
            {
                return this._plan_id;
            }
            set
            {
                if (this._plan_id != value)
                {
                    // Assigning the current plan id again does nothing: PlanId 7 set to 7 raises
                    // nothing, while 7 set to 8 raises PropertyChanged with "PlanId".
                    this._plan_id = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("customer_id")]
        public int CustomerId
        {
            get
            {
                return this._customer_id;
            }
            set
            {
                if (this._customer_id != value)
                {
                    this._customer_id = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("code")]
        public string Code
        {
            get
            {
                return this._code;
            }
            set
            {
                if (this._code != value)
                {
                    this._code = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("start_at")]
        public string StartAt
        {
            get
            {
                return this._start_at;
            }
            set
            {
                if (this._start_at != value)
                {
                    this._start_at = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A plain code string stands here where SubscriptionsResource carries a nested
        /// PaymentMethod object.
        /// </summary>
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

        /// <summary>
        /// Nullable, so leaving it unset sends null instead of day 0.
        /// </summary>
        [JsonProperty("billing_trigger_day")]
        public int? BillingTriggerDay
        {
            get
            {
                return this._billing_trigger_day;
            }
            set
            {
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

        [JsonProperty("billing_cycles")]
        public int? BillingCycles
        {
            get
            {
                return this._billing_cycles;
            }
            set
            {
                if (this._billing_cycles != value)
                {
                    this._billing_cycles = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("updated_at")]
        public string UpdatedAt
        {
            get
            {
                return this._updated_at;
            }
            set
            {
                if (this._updated_at != value)
                {
                    this._updated_at = value;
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

        /// <summary>
        /// Only replacing the List instance raises PropertyChanged. The list is read when ToJson
        /// runs, so items added to it before that call are still included.
        /// </summary>
        [JsonProperty("product_items")]
        public List<ProductResourcePost> ProductItems
        {
            get
            {
                return this._product_items;
            }
            set
            {
                if (this._product_items != value)
                {
                    this._product_items = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Bound to "payment_profile" despite the lower camel case C# name. The nested
        /// PaymentProfilePost is serialized by Json.NET according to that type's own attributes.
        /// </summary>
        [JsonProperty("payment_profile")]
        public PaymentProfilePost paymentProfile
        {
            get
            {
                return this._payment_profile;
            }
            set
            {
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
        /// Default settings write null members as explicit JSON nulls instead of omitting them, so
        /// the output always contains every tagged key.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Reading back works the same way: keys without a matching JsonProperty are skipped, and
        /// absent keys leave properties at their defaults.
        /// </summary>
        public static SubscriptionsResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<SubscriptionsResourcePost>(data); }

        /// <summary>
        /// Same pattern as the other classes: CallerMemberName names the property, and the local
        /// copy keeps the check and the call on one delegate.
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
