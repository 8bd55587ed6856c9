/*
 * Carries the payment method code for an advance charge of a bill as a one-key JSON body.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Bills
{
    /// <summary>
    /// Body of the request that charges a bill in advance.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChargePost : INotifyPropertyChanged
    {
        private string _payment_method_code { get; set; }

        /// <summary>
        /// With the code left null the body serializes as {}; the class supplies no default of its
        /// own.
        /// </summary>
        [JsonProperty("payment_method_code", NullValueHandling = NullValueHandling.Ignore)]
        public string PaymentMethodCode
        {
            get { return _payment_method_code; }
            set
            {
                if (_payment_method_code != value)
                {
                    _payment_method_code = value;
                    // CallerMemberName supplies "PaymentMethodCode", the public name, not the name
                    // of the backing member.
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With PaymentMethodCode set to "x", the result is {"payment_method_code":"x"}.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ChargePost FromJson(string data) { return JsonConvert.DeserializeObject<ChargePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
