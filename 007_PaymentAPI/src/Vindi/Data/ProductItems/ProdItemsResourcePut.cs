/*
 * Holds the JSON body for editing a product item and raises a change notification whenever a
 * property gets a different value. With opt-in serialization only the three JsonProperty members
 * are written: Status appears as null when unset and Quantity as 0, while a null PricingSchema is
 * left out. ToJson and FromJson call Json.NET with default settings.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Product;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ProductItems
{
    /// <summary>
    /// Body of a product item edit. A null PricingSchema keeps the price.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProdItemsResourcePut : INotifyPropertyChanged
    {
        /// <summary>
        /// These backing members are private auto-properties without JsonProperty, so opt-in
        /// serialization never writes them under their own names.
        /// </summary>
        private string _status { get; set; }
        private int _quantity { get; set; }
        private PricingSchemaPost _pricing_schema { get; set; }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    // CallerMemberName fills in "Status" here, so subscribers receive the public
                    // property name rather than the backing member's.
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

        [JsonProperty("pricing_schema", NullValueHandling = NullValueHandling.Ignore)]
        public PricingSchemaPost PricingSchema
        {
            get { return _pricing_schema; }
            set
            {
                if (_pricing_schema != value)
                {
                    _pricing_schema = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProdItemsResourcePut FromJson(string data) { return JsonConvert.DeserializeObject<ProdItemsResourcePut>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot leave a null delegate to invoke.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
