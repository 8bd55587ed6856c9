/*
 * Maps a subscription's product item, with its nested ProductResource and its list of Discount
 * objects, between JSON and C# with Json.NET. Json.NET reads the nested objects into their own
 * types, so the product's fields land in ProductResource. Each setter raises PropertyChanged only
 * on a change. Changes inside the nested product or the discount list are not reported through
 * this object.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Discounts;
using Payment.API.Vindi.Data.Product;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ProductItems
{
    /// <summary>
    /// A product item of a subscription, with its product and discounts.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProdItemsResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _status { get; set; }
        private int _quantity { get; set; }
        private int? _cycles { get; set; }
        /// <summary>
        /// These have no defaults. Product and Discounts stay null when the JSON lacks those keys
        /// or holds null, and ToJson then writes them as null.
        /// </summary>
        private ProductResource _product { get; set; }
        private List<Discount> _discounts { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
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

        /// <summary>
        /// Nullable, so a JSON null is kept as null rather than 0. The comparison is lifted, so
        /// null to 0 counts as a change.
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

        [JsonProperty("product")]
        public ProductResource Product
        {
            get { return _product; }
            set
            {
                if (_product != value)
                {
                    _product = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("discounts")]
        public List<Discount> Discounts
        {
            get { return _discounts; }
            set
            {
                // List<Discount> compares by reference, so adding or removing discounts through
                // the getter raises no PropertyChanged.
                if (_discounts != value)
                {
                    _discounts = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProdItemsResource FromJson(string data) { return JsonConvert.DeserializeObject<ProdItemsResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The delegate is copied to a local so that an unsubscribe on another thread cannot
            // null it between the check and the call.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
