/*
 * Wraps one charge for JSON exchange. FromJson reads the envelope, Charges exposes the inner
 * object, and ToJson writes it back under the same key.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Charges
{
    /// <summary>
    /// Single-charge envelope; the charge sits under the JSON key "charge" and is exposed as Charges.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChargesSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty ChargesResource, so Charges is non-null after construction. With
        /// NullValueHandling.Ignore, a JSON "charge": null or a missing key leaves this instance in
        /// place instead of setting null.
        /// </summary>
        private ChargesResource _charge { get; set; } = new ChargesResource();

        [JsonProperty("charge", NullValueHandling = NullValueHandling.Ignore)]
        public ChargesResource Charges
        {
            get { return _charge; }
            set
            {
                // Compares references, so assigning the instance already held raises no event.
                if (_charge != value)
                {
                    _charge = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ChargesSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<ChargesSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
