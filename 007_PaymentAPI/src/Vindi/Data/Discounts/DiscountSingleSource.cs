/*
 * Wraps one discount in an envelope so that it serializes to, and parses from, an object holding a
 * single "discount" key. It also tells subscribers when the wrapped discount is replaced. FromJson
 * builds the envelope from gateway text, Discount holds the parsed object, and ToJson writes the
 * same shape back.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Discounts
{
    /// <summary>
    /// Single-discount envelope; the discount sits under the JSON key "discount".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DiscountSingleSource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty DiscountResource. After FromJson, Discount is therefore not null even
        /// when the key is missing or holds null, because that null is ignored.
        /// </summary>
        private DiscountResource _discount { get; set; } = new DiscountResource();

        [JsonProperty("discount", NullValueHandling = NullValueHandling.Ignore)]
        public DiscountResource Discount
        {
            get { return _discount; }
            set
            {
                if (_discount != value)
                {
                    _discount = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static DiscountSingleSource FromJson(string data) { return JsonConvert.DeserializeObject<DiscountSingleSource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
