/*
 * Wraps one PlansResource under the JSON key "plan", exposed through the property Plans, and
 * converts it with Json.NET. Replacing the wrapped plan raises PropertyChanged named "Plans",
 * which is the C# property name, not the JSON key.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Plan
{
    /// <summary>
    /// Single-plan envelope (JSON key "plan").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PlansSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with an empty plan, so Plans is non-null on a new envelope. A JSON null for
        /// "plan" is ignored on read and keeps this value.
        /// </summary>
        private PlansResource _plan { get; set; } = new PlansResource();

        [JsonProperty("plan", NullValueHandling = NullValueHandling.Ignore)]
        public PlansResource Plans
        {
            get { return _plan; }
            set
            {
                if (_plan != value)
                {
                    _plan = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PlansSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<PlansSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
