/*
 * Holds one PaymentProfileResource under the JSON key "payment_profile" and round-trips it through
 * Json.NET with ToJson and FromJson. Opt-in serialization means only the PaymentProfile property
 * appears in the JSON; the private backing property and the event never do.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.PaymentProfiles
{
    /// <summary>
    /// Single payment-profile envelope (JSON key "payment_profile").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentProfileSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Pre-filled so that a new envelope serializes with a "payment_profile" object. Only
        /// setting PaymentProfile to null makes ToJson give {}, because the Ignore setting drops a
        /// null value.
        /// </summary>
        private PaymentProfileResource _payment_profile { get; set; } = new PaymentProfileResource();

        [JsonProperty("payment_profile", NullValueHandling = NullValueHandling.Ignore)]
        public PaymentProfileResource PaymentProfile
        {
            get { return _payment_profile; }
            set
            {
                if (_payment_profile != value)
                {
                    _payment_profile = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PaymentProfileSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<PaymentProfileSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
