/*
 * Maps one billing period between JSON and C# with Json.NET: an id, a cycle number and three
 * timestamps. The timestamps are kept as the raw strings the JSON holds, with no date parsing.
 * Each setter stores the value and raises PropertyChanged only when it differs, so listeners see
 * one event per real change.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Periods
{
    /// <summary>
    /// A billing period of a subscription.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PeriodsResource : INotifyPropertyChanged
    {
        /// <summary>
        /// These backing values are private auto-properties without [JsonProperty], so the opt-in
        /// mode keeps them out of JSON.
        /// </summary>
        private int _id { get; set; }
        private string _billing_at { get; set; }
        /// <summary>
        /// Nullable, so a JSON null or a missing "cycle" stays null rather than becoming 0.
        /// </summary>
        private int? _cycle { get; set; }
        private string _start_at { get; set; }
        private string _end_at { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                // Id is a non-nullable int, so it is 0 until set, and a missing "id" leaves it at
                // 0.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("billing_at")]
        public string BillingAt
        {
            get { return _billing_at; }
            set
            {
                // String != compares contents, so assigning an equal string raises no event.
                if (_billing_at != value)
                {
                    _billing_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("cycle")]
        public int? Cycle
        {
            get { return _cycle; }
            set
            {
                // The comparison is lifted, so null versus 0 counts as a change: going from null
                // to 0 raises an event.
                if (_cycle != value)
                {
                    _cycle = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("start_at")]
        public string StartAt
        {
            get { return _start_at; }
            set
            {
                if (_start_at != value)
                {
                    _start_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("end_at")]
        public string EndAt
        {
            get { return _end_at; }
            set
            {
                if (_end_at != value)
                {
                    _end_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PeriodsResource FromJson(string data) { return JsonConvert.DeserializeObject<PeriodsResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Reading PropertyChanged into a local first means that a handler removed on another
            // thread between the check and the call cannot leave a null delegate to invoke.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
