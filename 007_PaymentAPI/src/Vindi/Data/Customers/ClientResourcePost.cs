/*
 * Builds the JSON body for creating a customer: callers set the properties, then ToJson produces
 * the request text. Phones use PhonePost, which carries only a type and a number. Address reuses
 * the shared Address type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using static Payment.API.Vindi.Services.SystemPaymentVindi;

namespace Payment.API.Vindi.Data.Customers
{
    /// <summary>
    /// Body of a customer create.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ClientResourcePost : INotifyPropertyChanged
    {
        /// <summary>
        /// Every field starts null, and nothing checks for required fields. An unset Name is
        /// therefore sent as "name": null.
        /// </summary>
        private string _name { get; set; }
        private string _email { get; set; }
        private string _registry_code { get; set; }
        private string _code { get; set; }
        private string _notes { get; set; }
        private Address _address { get; set; }
        private List<PhonePost> _phones { get; set; }
        private Metadata _metadata { get; set; }

        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so reassigning an equal string raises nothing.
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

        [JsonProperty("notes")]
        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes != value)
                {
                    _notes = value;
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
                // Compares references. Replacing Address with a new instance raises the event even
                // if every field matches. Editing fields on the held instance raises only
                // Address's own event, not this one.
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Named Phone, but holds the full list written as "phones". A null list is written as
        /// "phones": null and an empty one as [].
        /// </summary>
        [JsonProperty("phones")]
        public List<PhonePost> Phone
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

        /// <summary>
        /// The only key in this type omitted when null, so a create without metadata sends no
        /// "metadata" key at all.
        /// </summary>
        [JsonProperty("metadata", NullValueHandling = NullValueHandling.Ignore)]
        public Metadata Metadata
        {
            get { return _metadata; }
            set
            {
                if (_metadata != value)
                {
                    _metadata = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Example: with Name "N" and Email "E" set and nothing else, the output is
        /// {"name":"N","email":"E","registry_code":null,"code":null,"notes":null,"address":null,"phones":null},
        /// with no metadata key.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Reads a body back with the same key map. Null data throws ArgumentNullException.
        /// </summary>
        public static ClientResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<ClientResourcePost>(data); }

        /// <summary>
        /// The local copy of the handler keeps a concurrent unsubscribe from turning the
        /// null-checked delegate into null before the call.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
