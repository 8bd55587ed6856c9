/*
 * Wraps one product item under the JSON key product_item and raises a change notification when the
 * wrapped value is replaced. The backing member starts as a new ProdItemsResource, so a fresh
 * envelope serializes an object rather than dropping the key. FromJson on JSON without that key
 * keeps this default instance, because the setter is never called.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ProductItems
{
    /// <summary>
    /// Single product-item envelope (JSON key "product_item").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProdItemsSingleResource : INotifyPropertyChanged
    {
        private ProdItemsResource _product_item { get; set; } = new ProdItemsResource();

        /// <summary>
        /// Setting the property to null makes ToJson write {} because NullValueHandling.Ignore
        /// drops the key.
        /// </summary>
        [JsonProperty("product_item", NullValueHandling = NullValueHandling.Ignore)]
        public ProdItemsResource ProductItems
        {
            get { return _product_item; }
            set
            {
                if (_product_item != value)
                {
                    _product_item = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProdItemsSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<ProdItemsSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
