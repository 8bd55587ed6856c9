/*
 * Maps a customer response to typed properties, with Address and a phone list as nested objects.
 * Each setter raises PropertyChanged on a real change. ToJson/FromJson round-trip through
 * Newtonsoft using only the JsonProperty-mapped members. The type is read directly or through the
 * single and collection envelopes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// A customer as read back from the gateway.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ClientResource : INotifyPropertyChanged
    {
        /// <summary>
        /// A non-nullable int, so a response without "id" leaves 0, and a JSON null for id makes
        /// deserialization fail.
        /// </summary>
        private int _id { get; set; }
        private string _name { get; set; }
        private string _email { get; set; }
        private string _registry_code { get; set; }
        private string _code { get; set; }
        private string _status { get; set; }
        /// <summary>
        /// Declared as strings, so callers get text and must parse any date themselves.
        /// </summary>
        private string _created_at { get; set; }
        private string _updated_at { get; set; }
        /// <summary>
        /// Address and the phone list stay null until deserialization or a caller supplies them.
        /// </summary>
        private Address _address { get; set; }
        private List<Phone> _phones { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                // Compares the int by value, so setting 0 on a new object raises nothing.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("email")]
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("registry_code")]
        public string RegistryCode
        {
            get { return _registry_code; }
            set
            {
                if (_registry_code != value)
                {
                    _registry_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("code")]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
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

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get { return _created_at; }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("updated_at")]
        public string UpdatedAt
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at != value)
                {
                    _updated_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("address")]
        public Address Address
        {
            get { return _address; }
            set
            {
                // Address has no equality overload, so this compares references. A different
                // instance with identical fields still raises PropertyChanged.
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The property named Phone holds the whole list under "phones". Its elements are the Phone
        /// type, so each element can carry its Id.
        /// </summary>
        [JsonProperty("phones")]
        public List<Phone> Phone
        {
            get { return _phones; }
            set
            {
                if (_phones != value)
                {
                    _phones = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes every mapped key, nulls included, because none uses NullValueHandling.Ignore. The
        /// id key is always present, as 0 when unset.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Unmapped keys in the response are ignored, so extra fields do not break parsing. Null
        /// data throws ArgumentNullException.
        /// </summary>
        public static ClientResource FromJson(string data) { return JsonConvert.DeserializeObject<ClientResource>(data); }

        /// <summary>
        /// Handlers run synchronously inside the setter, on the caller's thread.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
