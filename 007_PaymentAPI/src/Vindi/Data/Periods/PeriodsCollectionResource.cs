/*
 * Carries a list of PeriodsResource under the JSON key "periods" and converts it to and from JSON
 * with Json.NET. Replacing the whole collection raises PropertyChanged. Adding or removing periods
 * is reported only by the ObservableCollection's own events.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Periods
{
    /// <summary>
    /// List envelope for periods (JSON key "periods").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PeriodsCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Has no default, so the list is null until it is set or read from JSON. A null list is
        /// left out of ToJson output, which is then {}.
        /// </summary>
        private ObservableCollection<PeriodsResource> _periods { get; set; }

        [JsonProperty("periods", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<PeriodsResource> Periods
        {
            get { return _periods; }
            set
            {
                if (_periods != value)
                {
                    _periods = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PeriodsCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<PeriodsCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
