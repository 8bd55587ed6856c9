/*
 * Builds the body for creating a plan and serializes it with Json.NET through ToJson. Only Code is
 * dropped when null. Every other null string or nullable int is written as an explicit JSON null,
 * so unset optional fields still appear in the body. Setters raise PropertyChanged on change, and
 * FromJson reads the same shape back.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Plan
{
    /// <summary>
    /// Body of a plan create.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PlansResourcePost : INotifyPropertyChanged
    {
        /// <summary>
        /// None of these has a default, so the strings and nullable ints start as null and are sent
        /// as null unless assigned.
        /// </summary>
        private string _name { get; set; }
        private string _code { get; set; }
        private string _interval { get; set; }
        private int? _interval_count { get; set; }
        private string _billing_trigger_type { get; set; }
        private int? _billing_trigger_day { get; set; }

        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// With Ignore, a null Code leaves the "code" key out of the body entirely instead of
        /// sending null.
        /// </summary>
        [JsonProperty("code", NullValueHandling = NullValueHandling.Ignore)]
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

        [JsonProperty("interval")]
        public string Interval
        {
            get { return _interval; }
            set
            {
                if (_interval != value)
                {
                    _interval = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A null count is written as "interval_count": null. For example, a plan with Interval set
        /// and IntervalCount left unset serializes this key with a null value.
        /// </summary>
        [JsonProperty("interval_count")]
        public int? IntervalCount
        {
            get { return _interval_count; }
            set
            {
                if (_interval_count != value)
                {
                    _interval_count = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("billing_trigger_type")]
        public string BillingTriggerType
        {
            get { return _billing_trigger_type; }
            set
            {
                if (_billing_trigger_type != value)
                {
                    _billing_trigger_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Nullable int: null serializes as null, and setting 0 after null counts as a change and
        /// raises PropertyChanged.
        /// </summary>
        [JsonProperty("billing_trigger_day")]
        public int? BillingTriggerDay
        {
            get { return _billing_trigger_day; }
            set
            {
                if (_billing_trigger_day != value)
                {
                    _billing_trigger_day = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PlansResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<PlansResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Reading the event field once avoids a race in which the last handler unsubscribes
            // between the check and the invocation.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
