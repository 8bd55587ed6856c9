/*
 * Represents a charge, keeping its amount and timestamps as raw strings and adding AmountVal as a
 * parsed view of the amount. The stored members use the change-notifying setter pattern and map to
 * the snake_case keys named in their attributes. AmountVal has no attribute, so under OptIn it
 * never appears in ToJson output and is never read from input.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Payment;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Charges
{
    /// <summary>
    /// A charge of a bill. Amount keeps the text the gateway sends (for example "99.9");
    /// AmountVal is that text read as a number.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChargesResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Non-nullable, so a missing "id" reads as 0.
        /// </summary>
        private int _id { get; set; }
        private string _amount { get; set; }
        /// <summary>
        /// Status is free text; nothing here limits it to a known set of values.
        /// </summary>
        private string _status { get; set; }
        private string _due_at { get; set; }
        private string _paid_at { get; set; }
        /// <summary>
        /// Nullable, so a charge without "installments" reads as null rather than 0.
        /// </summary>
        private int? _installments { get; set; }
        private string _print_url { get; set; }
        private string _created_at { get; set; }
        private PaymentResource _payment_method { get; set; }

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

        [JsonProperty("amount")]
        public string Amount
        {
            get { return _amount; }
            set
            {
                // Ordinal string comparison: "99.9" and "99.90" count as different values and
                // raise the event, even though AmountVal is the same for both.
                if (_amount != value)
                {
                    _amount = value;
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

        [JsonProperty("paid_at")]
        public string PaidAt
        {
            get { return _paid_at; }
            set
            {
                if (_paid_at != value)
                {
                    _paid_at = value;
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

        [JsonProperty("print_url")]
        public string PrintUrl
        {
            get { return _print_url; }
            set
            {
                if (_print_url != value)
                {
                    _print_url = value;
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

        [JsonProperty("payment_method")]
        public PaymentResource PaymentMethod
        {
            get { return _payment_method; }
            set
            {
                if (_payment_method != value)
                {
                    _payment_method = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Computed on each read and not backed by a field. Changing Amount therefore raises
        /// PropertyChanged for Amount only, never for AmountVal.
        /// </summary>
        public double AmountVal
        {
            get
            {
                double value;
                // Parses with the invariant culture, so "99.9" gives 99.9 whatever the server
                // locale. NumberStyles.Any also accepts group separators, so "1,234.50" gives
                // 1234.5. A null, empty or unparseable Amount gives 0, which cannot be told apart
                // from a real zero amount.
                return double.TryParse(Amount, NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ChargesResource FromJson(string data) { return JsonConvert.DeserializeObject<ChargesResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
