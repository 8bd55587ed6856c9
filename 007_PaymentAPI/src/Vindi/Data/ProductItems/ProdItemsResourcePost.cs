/*
 * Builds the body for adding a product item to a subscription and serializes it with Json.NET,
 * nesting a PricingSchemaPost under "pricing_schema". Nothing here ignores nulls, so an unset
 * Cycles or PricingSchema is sent as JSON null. The int ids and the quantity go out as 0 when
 * never assigned. Setters raise PropertyChanged only on change.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Product;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ProductItems
{
    /// <summary>
    /// Body of a product item added to a subscription.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProdItemsResourcePost : INotifyPropertyChanged
    {
        private int _product_id { get; set; }
        /// <summary>
        /// Carried in the body itself, so ToJson includes "subscription_id" alongside "product_id";
        /// both default to 0.
        /// </summary>
        private int _subscription_id { get; set; }
        private int? _cycles { get; set; }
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

        [JsonProperty("subscription_id")]
        public int SubscriptionId
        {
            get { return _subscription_id; }
            set
            {
                if (_subscription_id != value)
                {
                    _subscription_id = value;
                    RaisePropertyChanged();
                }
            }
        }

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
                // The setter accepts any int, including 0 and negative values, and passes it to
                // the JSON unchanged.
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
                // Reference check: assigning a new PricingSchemaPost with the same price still
                // raises PropertyChanged, because PricingSchemaPost overloads no operator.
                if (_pricing_schema != value)
                {
                    _pricing_schema = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProdItemsResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<ProdItemsResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Taking the delegate into a local makes the null test and the invocation act on the
            // same handler list.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
