/*
 * Maps a discount as read back, with the discount kind as a string and both a percentage slot and
 * an amount slot. Which slot carries the value depends on the type string, and the code does not
 * enforce this. Setters raise PropertyChanged on change, and ToJson/FromJson use Newtonsoft with
 * OptIn.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Discounts
{
    /// <summary>
    /// A discount on a product item of a subscription.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DiscountResource : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain int, so a missing id reads as 0 and a JSON null makes deserialization fail.
        /// </summary>
        private int _id { get; set; }
        private string _discount_type { get; set; }
        /// <summary>
        /// Nullable doubles keep "absent" distinct from 0, and a JSON null leaves them null.
        /// </summary>
        private double? _percentage { get; set; }
        private double? _amount { get; set; }
        /// <summary>
        /// Nullable, so a null or missing cycles value stays null instead of becoming 0.
        /// </summary>
        private int? _cycles { get; set; }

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

        [JsonProperty("discount_type")]
        public string DiscountType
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

        [JsonProperty("percentage")]
        public double? Percentage
        {
            get { return _percentage; }
            set
            {
                // Uses the lifted comparison: setting 10.0 over 10.0 raises nothing, but going
                // from null to 0.0 does.
                if (_percentage != value)
                {
                    _percentage = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("amount")]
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes all five keys, nulls included. For example, Percentage 10 with Amount null gives
        /// "percentage":10.0,"amount":null.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static DiscountResource FromJson(string data) { return JsonConvert.DeserializeObject<DiscountResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
