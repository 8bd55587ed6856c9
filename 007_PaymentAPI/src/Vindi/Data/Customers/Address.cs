/*
 * Holds a customer address as eight string fields, each mapped to a snake_case JSON key. Each
 * setter stores the value and raises PropertyChanged only when the value differs, and
 * ToJson/FromJson convert the whole object with Newtonsoft. The client read, create and update
 * types nest it under "address".
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// Postal address of a customer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Address : INotifyPropertyChanged
    {
        /// <summary>
        /// These backing stores are private auto-properties without JsonProperty, so OptIn
        /// serialization skips them and only the public mapped properties appear in JSON.
        /// </summary>
        private string _street { get; set; }
        private string _number { get; set; }
        private string _additional_details { get; set; }
        private string _zipcode { get; set; }
        private string _neighborhood { get; set; }
        private string _city { get; set; }
        private string _state { get; set; }
        private string _country { get; set; }

        /// <summary>
        /// No key here sets NullValueHandling, so unset fields serialize as explicit nulls. For
        /// example, a new Address with only Street "X" writes {"street":"X","number":null,...} with
        /// every other key null.
        /// </summary>
        [JsonProperty("street")]
        public string Street
        {
            get { return _street; }
            set
            {
                // String != compares by value, so setting "Main" over an equal "Main" raises
                // nothing, while going from null to any string does raise.
                if (_street != value)
                {
                    _street = value;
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

        [JsonProperty("additional_details")]
        public string AdditionalDetails
        {
            get { return _additional_details; }
            set
            {
                if (_additional_details != value)
                {
                    _additional_details = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("zipcode")]
        public string ZipCode
        {
            get { return _zipcode; }
            set
            {
                if (_zipcode != value)
                {
                    _zipcode = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("neighborhood")]
        public string Neighborhood
        {
            get { return _neighborhood; }
            set
            {
                if (_neighborhood != value)
                {
                    _neighborhood = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("city")]
        public string City
        {
            get { return _city; }
            set
            {
                if (_city != value)
                {
                    _city = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("state")]
        public string State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("country")]
        public string Country
        {
            get { return _country; }
            set
            {
                if (_country != value)
                {
                    _country = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes all eight mapped keys exactly as stored, with no trimming or validation.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Null data throws ArgumentNullException, malformed JSON throws JsonReaderException, and
        /// the literal "null" returns null. Keys that are not mapped are ignored.
        /// </summary>
        public static Address FromJson(string data) { return JsonConvert.DeserializeObject<Address>(data); }

        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a NullReferenceException. CallerMemberName supplies the name, e.g.
        /// "City" when called from the City setter.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
