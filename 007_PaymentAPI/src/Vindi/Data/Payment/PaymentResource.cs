/*
 * Models one payment method as read from or sent to the payment API: scalar fields, a nested
 * Settings object and the list of payment companies that can process it. Each property keeps its
 * value in a private backing property and raises PropertyChanged only when the new value differs,
 * so bound views refresh once per real change. Under OptIn the JSON keys come only from the
 * JsonProperty attributes, and the private backing properties are never serialized.
 * PaymentCollectionResource and PaymentSingleResource wrap this type for list and single
 * responses, and FromJson and ToJson round-trip it through Json.NET.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Payment.API.Vindi.Data.Customers;

namespace Payment.API.Vindi.Data.Payment
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentResource : INotifyPropertyChanged
    {
        #region objetos
        private int id { get; set; }
        /// <summary>
        /// Required.Default lets the id key be absent, which leaves 0. A JSON null for this int
        /// fails deserialization. The data-annotation [Required] is read by validators, not by
        /// Json.NET, and an int always has a value, so 0 passes as well.
        /// </summary>
        [JsonProperty("id", Required = Required.Default)]
        [Required]
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id != value)
                {
                    id = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _public_name { get; set; }
        [JsonProperty("public_name")]
        public string Public_name
        {
            get
            {
                return _public_name;
            }
            set
            {
                // The string != compares contents, not references, so assigning an equal string
                // from another source raises no event. The other string properties behave the same
                // way.
                if (_public_name != value)
                {
                    _public_name = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _name { get; set; }
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _code { get; set; }
        [JsonProperty("code")]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                if (_code != value)
                {
                    _code = value;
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
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }
        private Settings _settings { get; set; }
        [JsonProperty("settings")]
        public Settings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                // For Settings, != compares references, so a newly deserialized Settings with
                // identical contents still counts as a change and raises PropertyChanged.
                if (_settings != value)
                {
                    _settings = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _set_subscription_on_success { get; set; }
        [JsonProperty("set_subscription_on_success")]
        public string Set_subscription_on_success
        {
            get
            {
                return _set_subscription_on_success;
            }
            set
            {
                if (_set_subscription_on_success != value)
                {
                    _set_subscription_on_success = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Non-nullable, so a missing key leaves false and an explicit JSON null fails
        /// deserialization.
        /// </summary>
        private bool _allow_as_alternative { get; set; }
        [JsonProperty("allow_as_alternative")]
        public bool Allow_as_alternative
        {
            get
            {
                return _allow_as_alternative;
            }
            set
            {
                if (_allow_as_alternative != value)
                {
                    _allow_as_alternative = value;
                    RaisePropertyChanged();
                }
            }
        }

        private List<PaymentCompany> _payment_companies { get; set; }
        [JsonProperty("payment_companies")]
        public List<PaymentCompany> Payment_companies
        {
            get
            {
                return _payment_companies;
            }
            set
            {
                // Only replacing the list raises PropertyChanged. Adding to or removing from the
                // existing List raises nothing, because List has no change events.
                if (_payment_companies != value)
                {
                    _payment_companies = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Nullable, so a missing or null key stays null and can be told apart from 0. The lifted
        /// != treats null and 3 as different and null and null as equal, so only a real change
        /// notifies.
        /// </summary>
        private int? _maximum_attempts { get; set; }
        [JsonProperty("maximum_attempts")]
        public int? Maximum_attempts
        {
            get
            {
                return _maximum_attempts;
            }
            set
            {
                if (_maximum_attempts != value)
                {
                    _maximum_attempts = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _created_at { get; set; }
        [JsonProperty("created_at")]
        public string Created_at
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

        private string _updated_at { get; set; }
        [JsonProperty("updated_at")]
        public string Updated_at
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
        #endregion

        #region Methods
        /// <summary>
        /// Under default Json.NET settings, every attributed property is written, with nulls as
        /// JSON null because no NullValueHandling is set here. The nested Settings and companies
        /// are written through their own attributes.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Json.NET assigns through the public setters, so RaisePropertyChanged runs during reading
        /// but reaches no handler, because none can be attached to the new object yet. A JSON null
        /// literal returns null.
        /// </summary>
        public static PaymentResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentResource>(data);
        }
        #endregion Methods

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local before testing it, so an unsubscribe on another thread
        /// cannot null it between the test and the call.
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
