/*
 * Wraps a list of ProductResource under the JSON key "products" and converts it to and from JSON
 * with Json.NET. Only the Products property is serialized. PropertyChanged fires when a different
 * collection is assigned, not when items inside it change.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Product
{
    /// <summary>
    /// List envelope for products (JSON key "products").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Null by default, and JSON lacking "products" leaves it null, so callers must check it
        /// before iterating. A null list is omitted by ToJson.
        /// </summary>
        private ObservableCollection<ProductResource> _products { get; set; }

        [JsonProperty("products", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<ProductResource> Products
        {
            get { return _products; }
            set
            {
                if (_products != value)
                {
                    _products = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProductCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<ProductCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
