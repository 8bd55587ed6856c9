/*
 * Represents one line of a bill: its id, amount, optional quantity, description and linked
 * product. Unlike the request bodies, no member sets NullValueHandling. ToJson therefore writes
 * null members as explicit nulls, so every key appears in the output. Setters raise
 * PropertyChanged only on a real change, with the name supplied by CallerMemberName.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Product;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.BillsItems
{
    /// <summary>
    /// One item of a bill.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BillsItemsResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Non-nullable, so a missing "id" key reads as 0 and cannot be told apart from an id of 0.
        /// </summary>
        private int _id { get; set; }
        /// <summary>
        /// Stored as a double, so decimal amounts may not be exact. For example, 0.1 + 0.2 sums to
        /// 0.30000000000000004.
        /// </summary>
        private double _amount { get; set; }
        private int? _quantity { get; set; }
        private string _description { get; set; }
        private ProductResource _product { get; set; }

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

        [JsonProperty("amount")]
        public double Amount
        {
            get { return _amount; }
            set
            {
                // Double inequality: assigning NaN raises the event every time, because NaN never
                // equals itself.
                if (_amount != value)
                {
                    _amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("quantity")]
        public int? Quantity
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

        [JsonProperty("description")]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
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

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static BillsItemsResource FromJson(string data) { return JsonConvert.DeserializeObject<BillsItemsResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
