/*
 * Wraps one ProductResource under the JSON key "product" and converts it with Json.NET. Replacing
 * the wrapped product raises PropertyChanged for Product.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Product
{
    /// <summary>
    /// Single-product envelope (JSON key "product").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Initialized to an empty product, so Product is non-null after construction. A JSON null
        /// for "product" is skipped on read, which keeps this value.
        /// </summary>
        private ProductResource _product { get; set; } = new ProductResource();

        [JsonProperty("product", NullValueHandling = NullValueHandling.Ignore)]
        public ProductResource Product
        {
            get { return _product; }
            set
            {
                // ProductResource defines no != operator, so this compares references: a different
                // instance with identical data still raises the event.
                if (_product != value)
                {
                    _product = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProductSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<ProductSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
