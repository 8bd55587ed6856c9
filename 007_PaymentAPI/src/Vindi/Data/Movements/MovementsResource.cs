/*
 * Models one movement on a bill as the gateway returns it, linked to the bill by numeric id and
 * carrying its type, amount and description. Fields are mapped by JsonProperty name in opt-in
 * mode. Each setter raises PropertyChanged only when the new value differs.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Movements
{
    /// <summary>
    /// A debit or credit movement posted on a bill.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MovementsResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private int _bill_id { get; set; }
        /// <summary>
        /// The movement type stays as sent, and nothing here maps it to a fixed set or uses it to
        /// sign the amount.
        /// </summary>
        private string _movement_type { get; set; }
        /// <summary>
        /// Amount is a double, so a value such as 0.1 is held in binary floating point and such
        /// values may not sum to exact cents.
        /// </summary>
        private double _amount { get; set; }
        private string _description { get; set; }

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

        [JsonProperty("bill_id")]
        public int BillId
        {
            get { return _bill_id; }
            set
            {
                if (_bill_id != value)
                {
                    _bill_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("movement_type")]
        public string MovementType
        {
            get { return _movement_type; }
            set
            {
                if (_movement_type != value)
                {
                    _movement_type = value;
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
                // This is an exact double comparison: assigning 10.0 and then 10.00 raises
                // nothing, while assigning NaN raises every time because NaN != NaN is true.
                if (_amount != value)
                {
                    _amount = value;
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes the amount as a JSON number and writes null strings as null, since no property
        /// here ignores nulls.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static MovementsResource FromJson(string data) { return JsonConvert.DeserializeObject<MovementsResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
