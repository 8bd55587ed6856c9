/*
 * Describes one priced product entry for a request body and serializes it with Json.NET. It nests
 * a PricingSchemaPost, so ToJson writes the pricing object inline under "pricing_schema". No
 * property here ignores nulls, so an unset Cycles or PricingSchema goes out as JSON null. Setters
 * raise PropertyChanged only on a change.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Product
{
    /// <summary>
    /// A product with its price, as sent in the product_items of a new subscription or the items of
    /// a new bill. A null Cycles bills the item on every cycle.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductResourcePost : INotifyPropertyChanged
    {
        private int _product_id { get; set; }
        private int? _cycles { get; set; }
        /// <summary>
        /// Quantity is a non-nullable int, so an unset quantity is sent as 0.
        /// </summary>
        private int _quantity { get; set; }
        private PricingSchemaPost _pricing_schema { get; set; }

        [JsonProperty("product_id")]
        public int ProductId
        {
            get { return _product_id; }
            set
            {
                if (_product_id != value)
                {
                    _product_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Left null, ToJson writes "cycles": null rather than omitting the key; a value such as 3
        /// is written as 3.
        /// </summary>
        [JsonProperty("cycles")]
        public int? Cycles
        {
            get { return _cycles; }
            set
            {
                if (_cycles != value)
                {
                    _cycles = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("quantity")]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("pricing_schema")]
        public PricingSchemaPost PricingSchema
        {
            get { return _pricing_schema; }
            set
            {
                // PricingSchemaPost defines no != operator, so this is a reference comparison.
                // Editing Price on the same instance raises the nested object's event, not this
                // one.
                if (_pricing_schema != value)
                {
                    _pricing_schema = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProductResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<ProductResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
