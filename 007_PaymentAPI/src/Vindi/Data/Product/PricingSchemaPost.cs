/*
 * Holds a price and its schema type and serializes them with Json.NET for request bodies. Price is
 * always written, even at its default of 0, while a null SchemaType is left out of the JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Product
{
    /// <summary>
    /// Price of an item: the unit price and how it is applied ("per_unit", "flat").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PricingSchemaPost : INotifyPropertyChanged
    {
        private double _price { get; set; }
        private string _schema_type { get; set; }

        [JsonProperty("price")]
        public double Price
        {
            get { return _price; }
            set
            {
                // Because NaN never equals itself, assigning double.NaN raises PropertyChanged
                // every time, even when the price is already NaN.
                if (_price != value)
                {
                    _price = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// With Ignore, ToJson of a schema with only Price set has a "price" key and no
        /// "schema_type" key.
        /// </summary>
        [JsonProperty("schema_type", NullValueHandling = NullValueHandling.Ignore)]
        public string SchemaType
        {
            get { return _schema_type; }
            set
            {
                if (_schema_type != value)
                {
                    _schema_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PricingSchemaPost FromJson(string data) { return JsonConvert.DeserializeObject<PricingSchemaPost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps the handler list from turning null between the check and the
            // call.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
