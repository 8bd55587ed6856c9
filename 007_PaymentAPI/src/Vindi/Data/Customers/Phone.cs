/*
 * Represents one phone entry in both directions: read from a customer response and written in an
 * update body. Null Id, Extension and Destroy are left out of the JSON. The same type can
 * therefore describe a new phone (no Id), an existing one (Id set) or a removal.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// A customer phone as read back and as sent on update. Destroy "1" (JSON "_destroy") asks the
    /// gateway to remove the phone with this Id.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Phone : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable, so a phone without an Id serializes with no "id" key, and a response missing
        /// "id" leaves null rather than 0.
        /// </summary>
        private int? _id { get; set; }
        private string _phone_type { get; set; }
        private string _number { get; set; }
        private string _extension { get; set; }
        /// <summary>
        /// Any non-null string is written exactly as given; null leaves the "_destroy" key out.
        /// </summary>
        private string _destroy { get; set; }

        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id
        {
            get { return _id; }
            set
            {
                // Uses the lifted int? comparison: null to 0 counts as a change, null to null does
                // not.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unlike Id, phone_type and number have no Ignore setting, so null values go out as JSON
        /// nulls.
        /// </summary>
        [JsonProperty("phone_type")]
        public string PhoneType
        {
            get { return _phone_type; }
            set
            {
                if (_phone_type != value)
                {
                    _phone_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("number")]
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("extension", NullValueHandling = NullValueHandling.Ignore)]
        public string Extension
        {
            get { return _extension; }
            set
            {
                if (_extension != value)
                {
                    _extension = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("_destroy", NullValueHandling = NullValueHandling.Ignore)]
        public string Destroy
        {
            get { return _destroy; }
            set
            {
                if (_destroy != value)
                {
                    _destroy = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Example: with PhoneType "T", Number "N" and nothing else set, the output is
        /// {"phone_type":"T","number":"N"}.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static Phone FromJson(string data) { return JsonConvert.DeserializeObject<Phone>(data); }

        /// <summary>
        /// Copies the handler before the null check, so a concurrent unsubscribe cannot cause a
        /// NullReferenceException.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
