/*
 * Builds the JSON body for creating a discount on one product item: callers set ProductItemId, the
 * type string and a value, then call ToJson. Null Percentage, Amount and Cycles are dropped from
 * the output, so only the fields actually set are sent.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Discounts
{
    /// <summary>
    /// Body of a discount create. Percentage or Amount is set, by Discount_type.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DiscountResourcePost : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain int, so it is always sent, and an unset item id goes out as 0.
        /// </summary>
        private int _product_item_id { get; set; }
        /// <summary>
        /// Has no Ignore setting, so an unset type is sent as "discount_type": null.
        /// </summary>
        private string _discount_type { get; set; }
        private double? _percentage { get; set; }
        private double? _amount { get; set; }
        /// <summary>
        /// Null omits the key entirely, while 0 is sent as "cycles":0, so the two are not
        /// interchangeable.
        /// </summary>
        private int? _cycles { get; set; }

        [JsonProperty("product_item_id")]
        public int ProductItemId
        {
            get { return _product_item_id; }
            set
            {
                // Compares the int by value, so setting 0 on a new object raises nothing.
                if (_product_item_id != value)
                {
                    _product_item_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("discount_type")]
        public string Discount_type
        {
            get { return _discount_type; }
            set
            {
                if (_discount_type != value)
                {
                    _discount_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("percentage", NullValueHandling = NullValueHandling.Ignore)]
        public double? Percentage
        {
            get { return _percentage; }
            set
            {
                if (_percentage != value)
                {
                    _percentage = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("amount", NullValueHandling = NullValueHandling.Ignore)]
        public double? Amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    _amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("cycles", NullValueHandling = NullValueHandling.Ignore)]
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Example: ProductItemId 42 and Percentage 15, with Amount, Cycles and Discount_type null,
        /// gives {"product_item_id":42,"discount_type":null,"percentage":15.0}. Nothing checks that
        /// exactly one of Percentage or Amount is set.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Parses a body with the same key map. Keys absent from the input leave nulls, and
        /// product_item_id stays 0.
        /// </summary>
        public static DiscountResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<DiscountResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
