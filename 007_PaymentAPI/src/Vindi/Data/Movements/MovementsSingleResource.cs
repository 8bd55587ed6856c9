/*
 * Wraps one MovementsResource under the JSON key "movement" and converts it to and from JSON with
 * Json.NET through ToJson and FromJson. Because of the opt-in mode, only the member tagged
 * [JsonProperty] is read or written. The Movement setter raises PropertyChanged through
 * RaisePropertyChanged, so listeners hear only when the whole movement is replaced, not when
 * something inside it changes.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Movements
{
    /// <summary>
    /// Single-movement envelope (JSON key "movement").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MovementsSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty instance, so Movement is non-null after construction. A JSON null for
        /// "movement" is skipped on read and leaves this default in place.
        /// </summary>
        private MovementsResource _movement { get; set; } = new MovementsResource();

        [JsonProperty("movement", NullValueHandling = NullValueHandling.Ignore)]
        public MovementsResource Movement
        {
            get { return _movement; }
            set
            {
                if (_movement != value)
                {
                    _movement = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static MovementsSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<MovementsSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
