/*
 * Wraps a list of PlansResource under the JSON key "plans" for Json.NET, with ToJson and FromJson
 * as the conversion points. Assigning a different collection instance raises PropertyChanged named
 * "Plans" through CallerMemberName.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Plan
{
    /// <summary>
    /// List envelope for plans (JSON key "plans").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PlansCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until assigned or deserialized. When it is null, the Ignore setting omits "plans"
        /// from the output, and JSON without "plans" leaves it null.
        /// </summary>
        private ObservableCollection<PlansResource> _plans { get; set; }

        [JsonProperty("plans", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<PlansResource> Plans
        {
            get { return _plans; }
            set
            {
                // ObservableCollection has no == overload, so this is a reference check:
                // re-assigning the same instance raises nothing.
                if (_plans != value)
                {
                    _plans = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PlansCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<PlansCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
