/*
 * Minimal phone body for customer creation, holding only phone_type and number. With no id,
 * extension or removal flag, it cannot refer to an existing phone. Setters raise PropertyChanged
 * on change, and ToJson/FromJson convert through Newtonsoft.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// A phone sent with a new customer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PhonePost : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start null and are written as JSON nulls when unset, so a new PhonePost
        /// gives {"phone_type":null,"number":null}.
        /// </summary>
        private string _phone_type { get; set; }
        private string _number { get; set; }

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

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Extra keys in the input, such as "id", are ignored.
        /// </summary>
        public static PhonePost FromJson(string data) { return JsonConvert.DeserializeObject<PhonePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
