using Newtonsoft.Json;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Subscriptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using static Payment.API.Vindi.Services.SystemPaymentVindi;

namespace Payment.API.Vindi.Data.Bills
{
    /// <summary>
    /// A bill as read back from the gateway, with its charges, customer and metadata. BranchId and
    /// the date, amount and flag members below it are not part of the JSON: they are kept or worked
    /// out locally for the copies of bills stored per branch.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BillsResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _code { get; set; }
        private double _amount { get; set; }
        private int? _installments { get; set; }
        private string _status { get; set; }
        private string _due_at { get; set; }
        private string _url { get; set; }
        private string _created_at { get; set; }
        private string _updated_at { get; set; }
        private List<Charge> _charges { get; set; }
        private ClientResource _customer { get; set; }
        private SubscriptionsResource _subscription { get; set; }
        private Metadata _metadata { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("code")]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("amount")]
        public double Amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    _amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("installments")]
        public int? Installments
        {
            get { return _installments; }
            set
            {
                if (_installments != value)
                {
                    _installments = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("due_at")]
        public string DueAt
        {
            get { return _due_at; }
            set
            {
                if (_due_at != value)
                {
                    _due_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("url")]
        public string Url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get { return _created_at; }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("updated_at")]
        public string UpdatedAt
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at != value)
                {
                    _updated_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("charges")]
        public List<Charge> Charges
        {
            get { return _charges; }
            set
            {
                if (_charges != value)
                {
                    _charges = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("customer")]
        public ClientResource Customer
        {
            get { return _customer; }
            set
            {
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("subscription")]
        public SubscriptionsResource Subscription
        {
            get { return _subscription; }
            set
            {
                if (_subscription != value)
                {
                    _subscription = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("metadata")]
        public Metadata Metadata
        {
            get { return _metadata; }
            set
            {
                if (_metadata != value)
                {
                    _metadata = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Branch whose integration key the bill was read with; set by the caller before storing it.
        /// </summary>
        public int? BranchId { get; set; }

        /// <summary>
        /// Due date of the bill (due_at), or null when it is absent.
        /// </summary>
        public DateTime? DueAtDate
        {
            get { return ParseDate(DueAt); }
        }

        /// <summary>
        /// Payment date of the bill: the paid_at of its first paid charge.
        /// </summary>
        public DateTime? PaidAtDate
        {
            get { return ParseDate(Charges?.FirstOrDefault(i => !string.IsNullOrEmpty(i.PaidAt))?.PaidAt); }
        }

        /// <summary>
        /// Due date first given to the bill: metadata date_original, kept when the due date is moved,
        /// otherwise the current due date.
        /// </summary>
        public DateTime? OriginalDueAtDate
        {
            get { return ParseDate(Metadata?.Date_original) ?? DueAtDate; }
        }

        /// <summary>
        /// Amount of the charge that is not canceled (or of the first charge), or the bill amount when
        /// the bill has no charge.
        /// </summary>
        public double AmountCharge
        {
            get
            {
                if (Charges == null || Charges.Count == 0) return Amount;
                return (Charges.FirstOrDefault(i => i.Status != "canceled") ?? Charges[0]).AmountVal;
            }
        }

        /// <summary>
        /// A bill made by a subscription is a monthly fee; a bill made on its own is not.
        /// </summary>
        public bool IsMensal
        {
            get { return Subscription != null; }
        }

        /// <summary>
        /// Metadata cancelled_bank_maintenance holds the text of a bool ("True") when the bill was
        /// canceled because of the bank fee.
        /// </summary>
        public bool CanceledBecauseBankFee
        {
            get { return string.Equals(Metadata?.Cancelled_bank_maintenance, bool.TrueString, StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Link to the bill shown in the console: the bill's public page (url).
        /// </summary>
        public string LinkConsoleIxvetec
        {
            get { return Url; }
        }

        private static DateTime? ParseDate(string value)
        {
            DateTimeOffset date;
            if (string.IsNullOrEmpty(value) || !DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return null;
            return date.Date;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static BillsResource FromJson(string data) { return JsonConvert.DeserializeObject<BillsResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
