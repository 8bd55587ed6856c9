/*
 * Holds an address as a Newtonsoft.Json object that raises PropertyChanged whenever a property
 * gets a different value. With MemberSerialization.OptIn, only the eight JsonProperty properties
 * are written or read, and null ones are left out of the JSON. ToJson and FromJson convert with
 * the default serializer settings.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Endereço (de empresa, pessoa ou tomador).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Address : INotifyPropertyChanged
    {
        private string _country;
        private string _postalCode;
        private string _street;
        private string _number;
        private string _additionalInformation;
        private string _district;
        /// <summary>
        /// City starts as an empty instance, so a new Address already has a City to fill in.
        /// </summary>
        private City _city = new City();
        private string _state;

        /// <summary>
        /// This and every other property use Required.Default, so a key may be absent or null when
        /// reading.
        /// </summary>
        [JsonProperty("country", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Country
        {
            get { return _country; }
            set
            {
                // Setters compare first, so assigning the same value raises no event; strings
                // compare by content.
                if (_country != value)
                {
                    _country = value;
                    RaisePropertyChanged("Country");
                }
            }
        }

        [JsonProperty("postalCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                if (_postalCode != value)
                {
                    _postalCode = value;
                    RaisePropertyChanged("PostalCode");
                }
            }
        }

        [JsonProperty("street", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Street
        {
            get { return _street; }
            set
            {
                if (_street != value)
                {
                    _street = value;
                    RaisePropertyChanged("Street");
                }
            }
        }

        [JsonProperty("number", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                }
            }
        }

        [JsonProperty("additionalInformation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AdditionalInformation
        {
            get { return _additionalInformation; }
            set
            {
                if (_additionalInformation != value)
                {
                    _additionalInformation = value;
                    RaisePropertyChanged("AdditionalInformation");
                }
            }
        }

        [JsonProperty("district", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string District
        {
            get { return _district; }
            set
            {
                if (_district != value)
                {
                    _district = value;
                    RaisePropertyChanged("District");
                }
            }
        }

        [JsonProperty("city", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public City City
        {
            get { return _city; }
            set
            {
                // City may be set to null; the null-ignore setting then leaves the key out of
                // ToJson's output.
                if (_city != value)
                {
                    _city = value;
                    RaisePropertyChanged("City");
                }
            }
        }

        [JsonProperty("state", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// The event is not serialized, since OptIn skips members without JsonProperty.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            // Default settings apply, so the property attributes alone decide the output, such as
            // omitting null properties.
            return JsonConvert.SerializeObject(this);
        }

        public static Address FromJson(string data)
        {
            // JSON keys not named in the attributes are ignored by the default settings.
            return JsonConvert.DeserializeObject<Address>(data);
        }

        /// <summary>
        /// Setters pass their names explicitly; a call from inside a property may omit the name,
        /// and CallerMemberName then fills in the calling member's name.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
