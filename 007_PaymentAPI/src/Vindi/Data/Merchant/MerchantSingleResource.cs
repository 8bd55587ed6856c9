/*
 * Wraps the merchant record under the "merchant" key so the gateway's reply can be parsed with
 * FromJson and reproduced with ToJson. PropertyChanged is raised when the record is replaced.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Merchant
{
    /// <summary>
    /// Merchant envelope (JSON key "merchant").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MerchantSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty merchant, so Merchant is non-null after parsing even if the key is
        /// absent or null.
        /// </summary>
        private MerchantResource _merchant { get; set; } = new MerchantResource();

        /// <summary>
        /// When serializing, a Merchant set to null is omitted, so ToJson yields {}.
        /// </summary>
        [JsonProperty("merchant", NullValueHandling = NullValueHandling.Ignore)]
        public MerchantResource Merchant
        {
            get { return _merchant; }
            set
            {
                if (_merchant != value)
                {
                    _merchant = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static MerchantSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<MerchantSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
