/*
 * Holds the configuration of a payment method: gateway and registration flags, bank-slip details,
 * a payment company reference, due days and automatic billing. Each property stores into a private
 * backing property and raises PropertyChanged only on a real change. Under OptIn, only the
 * attributed properties appear in JSON. PaymentResource carries this object under settings, and it
 * in turn carries PaymentCompanyFields, so reading a payment method fills all three levels in one
 * Json.NET pass.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Payment.API.Vindi.Data.Payment
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// Non-nullable bool: a missing key leaves false, and an explicit JSON null fails
        /// deserialization, unlike AutomaticBillCharge. Dynamic, RequireRegistration and
        /// DeferRegistration follow the same rule.
        /// </summary>
        private bool _require_gateway { get; set; }
        [JsonProperty("require_gateway")]
        public bool RequireGateway
        {
            get
            {
                return _require_gateway;
            }
            set
            {
                // Bool comparison is by value, so setting false on an untouched object raises
                // nothing.
                if (_require_gateway != value)
                {
                    _require_gateway = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _bank_slip_type { get; set; }
        [JsonProperty("bank_slip_type")]
        public string BankSlipType
        {
            get
            {
                return _bank_slip_type;
            }
            set
            {
                if (_bank_slip_type != value)
                {
                    _bank_slip_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _branch { get; set; }
        [JsonProperty("branch")]
        public string Branch
        {
            get
            {
                return _branch;
            }
            set
            {
                if (_branch != value)
                {
                    _branch = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _format { get; set; }
        [JsonProperty("format")]
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                if (_format != value)
                {
                    _format = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _additional_instructions { get; set; }
        [JsonProperty("additional_instructions")]
        public string AdditionalInstructions
        {
            get
            {
                return _additional_instructions;
            }
            set
            {
                if (_additional_instructions != value)
                {
                    _additional_instructions = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _account { get; set; }
        [JsonProperty("account")]
        public string Account
        {
            get
            {
                return _account;
            }
            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _contract_number { get; set; }
        [JsonProperty("contract_number")]
        public string ContractNumber
        {
            get
            {
                return _contract_number;
            }
            set
            {
                if (_contract_number != value)
                {
                    _contract_number = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Typed as a string, unlike the int Id of PaymentCompany, so matching a setting to a
        /// company needs a conversion on one side.
        /// </summary>
        private string _payment_company_id { get; set; }
        [JsonProperty("payment_company_id")]
        public string PaymentCompanyId
        {
            get
            {
                return _payment_company_id;
            }
            set
            {
                if (_payment_company_id != value)
                {
                    _payment_company_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Typed as object so any JSON value fits. Under default Json.NET settings a number becomes
        /// a boxed long, text a string, and an array or object a JArray or JObject; for example,
        /// "due_days": 5 yields a boxed long 5.
        /// </summary>
        private object _due_days { get; set; }
        [JsonProperty("due_days")]
        public object DueDays
        {
            get
            {
                return _due_days;
            }
            set
            {
                // For object, != compares references, so assigning another boxed 5 raises
                // PropertyChanged even though the value is equal.
                if (_due_days != value)
                {
                    _due_days = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _dynamic { get; set; }
        [JsonProperty("dynamic")]
        public bool Dynamic
        {
            get
            {
                return _dynamic;
            }
            set
            {
                if (_dynamic != value)
                {
                    _dynamic = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _require_registration { get; set; }
        [JsonProperty("require_registration")]
        public bool RequireRegistration
        {
            get
            {
                return _require_registration;
            }
            set
            {
                if (_require_registration != value)
                {
                    _require_registration = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _defer_registration { get; set; }
        [JsonProperty("defer_registration")]
        public bool DeferRegistration
        {
            get
            {
                return _defer_registration;
            }
            set
            {
                if (_defer_registration != value)
                {
                    _defer_registration = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _document_type { get; set; }
        [JsonProperty("document_type")]
        public string DocumentType
        {
            get
            {
                return _document_type;
            }
            set
            {
                if (_document_type != value)
                {
                    _document_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        private PaymentCompanyFields _payment_company_fields { get; set; }
        [JsonProperty("payment_company_fields")]
        public PaymentCompanyFields PaymentCompanyFields
        {
            get
            {
                return _payment_company_fields;
            }
            set
            {
                // Reference comparison: a distinct PaymentCompanyFields with the same content
                // still notifies.
                if (_payment_company_fields != value)
                {
                    _payment_company_fields = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Nullable, so it stays null when the key is missing or null, which differs from false.
        /// The lifted != compares values, so a change from null to false counts as a change.
        /// </summary>
        private bool? _automatic_bill_charge { get; set; }
        [JsonProperty("automatic_bill_charge")]
        public bool? AutomaticBillCharge
        {
            get
            {
                return _automatic_bill_charge;
            }
            set
            {
                if (_automatic_bill_charge != value)
                {
                    _automatic_bill_charge = value;
                    RaisePropertyChanged();
                }
            }
        }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        /// <summary>
        /// Under default settings every attributed property is written: unset strings as JSON null,
        /// and DueDays in whatever shape it was read.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A JSON null literal returns null, and malformed text throws a Json.NET exception.
        /// </summary>
        public static Settings FromJson(string data)
        {
            return JsonConvert.DeserializeObject<Settings>(data);
        }
        #endregion Methods

        /// <summary>
        /// The local copy of the delegate keeps a concurrent unsubscribe from causing a null call.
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
