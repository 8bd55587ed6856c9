/*
 * Unwraps the single bill that arrives under the key "bill". The bill is created eagerly, so Bills
 * is non-null on a new instance. It stays that empty default when "bill" is missing or null in the
 * input.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Bills
{
    /// <summary>
    /// Single-bill envelope; the bill sits under the JSON key "bill" and is exposed as Bills.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BillsSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// This default also means ToJson on a fresh envelope writes a "bill" entry instead of
        /// leaving the key out.
        /// </summary>
        private BillsResource _bill { get; set; } = new BillsResource();

        [JsonProperty("bill", NullValueHandling = NullValueHandling.Ignore)]
        public BillsResource Bills
        {
            get { return _bill; }
            set
            {
                if (_bill != value)
                {
                    _bill = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static BillsSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<BillsSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
