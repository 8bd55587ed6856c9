/*
 * Models one subscription as JSON carries it. Scalar data covers the id, status and code, the
 * start, end, next billing, overdue and cancel dates, billing interval and trigger settings, cycle
 * and installment counts, and timestamps. Nested objects cover the customer, plan, product items,
 * payment method, current period, payment profile and metadata. Each value sits in a private
 * backing property and is exposed by a public property bound to a snake_case JSON key. Setters
 * store only changed values and raise PropertyChanged with the property's name.
 * SubscriptionsSingleResource and SubscriptionsCollectionResource wrap instances of this class,
 * and PaymentMethod and PaymentProfile supply two of its nested values.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Plan;
using Payment.API.Vindi.Data.ProductItems;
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
    public class SubscriptionsResource : INotifyPropertyChanged
    {
        #region Private Property

        /// <summary>
        /// Id is a plain int while the counts below are int?, so a missing "id" reads as 0, whereas
        /// a missing count stays null and is written back as JSON null.
        /// </summary>
        private int _id { get; set; }
        private string _status { get; set; }
        /// <summary>
        /// All dates are kept as the raw JSON strings, so parsing, comparing or ordering them is
        /// left to callers.
        /// </summary>
        private string _start_at { get; set; }
        private string _end_at { get; set; }
        private string _next_billing_at { get; set; }
        private string _overdue_since { get; set; }
        private string _code { get; set; }
        private string _cancel_at { get; set; }
        private string _interval { get; set; }
        /// <summary>
        /// Nullable counts keep "not sent" apart from zero: "interval_count": 0 gives 0, while a
        /// missing or null key gives null.
        /// </summary>
        private int? _interval_count { get; set; }
        private string _billing_trigger_type { get; set; }
        private int? _billing_trigger_day { get; set; }
        private int? _billing_cycles { get; set; }
        private int? _installments { get; set; }
        private string _created_at { get; set; }
        private string _updated_at { get; set; }
        private ClientResource _customer { get; set; }
        private PlansResource _plan { get; set; }
        /// <summary>
        /// ProductItems is a List, not an ObservableCollection, so adding or removing items raises
        /// no event; only replacing the list does.
        /// </summary>
        private List<ProdItemsResource> _product_items { get; set; }
        private PaymentMethod _payment_method { get; set; }
        private CurrentPeriod _current_period { get; set; }
        private PaymentProfile _payment_profile { get; set; }
        private Metadata _metadata { get; set; }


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
                // Inequality check first: setting Id to 42 on an instance already at 42 raises
                // nothing, while 41 to 42 raises PropertyChanged once with "Id".
                if (this._id != value)
                {
                    this._id = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get
            {
                return this._status;
            }
            set
            {
                if (this._status != value)
                {
                    this._status = value;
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

        [JsonProperty("end_at")]
        public string EndAt
        {
            get
            {
                return this._end_at;
            }
            set
            {
                if (this._end_at != value)
                {
                    this._end_at = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("next_billing_at")]
        public string NextBillingAt
        {
            get
            {
                return this._next_billing_at;
            }
            set
            {
                if (this._next_billing_at != value)
                {
                    this._next_billing_at = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The property named CardExpiration is bound to the "overdue_since" key and backed by
        /// _overdue_since. Code that reads or writes the overdue date goes through CardExpiration.
        /// </summary>
        [JsonProperty("overdue_since")]
        public string CardExpiration
        {
            get
            {
                return this._overdue_since;
            }
            set
            {
                if (this._overdue_since != value)
                {
                    this._overdue_since = value;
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

        [JsonProperty("cancel_at")]
        public string CancelAt
        {
            get
            {
                return this._cancel_at;
            }
            set
            {
                if (this._cancel_at != value)
                {
                    this._cancel_at = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("interval")]
        public string Interval
        {
            get
            {
                return this._interval;
            }
            set
            {
                if (this._interval != value)
                {
                    this._interval = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("interval_count")]
        public int? IntervalCount
        {
            get
            {
                return this._interval_count;
            }
            set
            {
                // Lifted comparison on int?: null to 3 and 3 to null both count as changes, while
                // null to null does not.
                if (this._interval_count != value)
                {
                    this._interval_count = value;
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
        /// Compared by reference unless ClientResource overloads !=, so a freshly deserialized copy
        /// with the same data still raises PropertyChanged.
        /// </summary>
        [JsonProperty("customer")]
        public ClientResource Customer
        {
            get
            {
                return this._customer;
            }
            set
            {
                if (this._customer != value)
                {
                    this._customer = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("plan")]
        public PlansResource Plan
        {
            get
            {
                return this._plan;
            }
            set
            {
                if (this._plan != value)
                {
                    this._plan = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("product_items")]
        public List<ProdItemsResource> ProductItems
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
        /// The nested PaymentMethod raises its own PropertyChanged. Changes inside it are not
        /// forwarded through this object's event; only replacing the whole instance is.
        /// </summary>
        [JsonProperty("payment_method")]
        public PaymentMethod PaymentMethod
        {
            get
            {
                return this._payment_method;
            }
            set
            {
                if (this._payment_method != value)
                {
                    this._payment_method = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("current_period")]
        public CurrentPeriod CurrentPeriod
        {
            get
            {
                return this._current_period;
            }
            set
            {
                if (this._current_period != value)
                {
                    this._current_period = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The C# name is lower camel case, but Json.NET matches the "payment_profile" key given in
        /// the attribute, not the property name.
        /// </summary>
        [JsonProperty("payment_profile")]
        public PaymentProfile paymentProfile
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
        /// Default Json.NET settings write every tagged property, so unset strings, nested objects
        /// and nullable counts appear as null, and Id appears as 0.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Expects a bare subscription object. JSON that nests it under a "subscription" key would
        /// leave every property at its default, since that key is not mapped here;
        /// SubscriptionsSingleResource reads that form.
        /// </summary>
        public static SubscriptionsResource FromJson(string data) { return JsonConvert.DeserializeObject<SubscriptionsResource>(data); }

        /// <summary>
        /// The handler list is copied to a local before the null check, so the delegate that was
        /// checked is the one invoked. CallerMemberName supplies names such as "Status".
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
