/*
 * Represents the taker recorded on an issued service invoice: id, name, federal and municipal tax
 * numbers, email, address, status and type. Json.NET maps each to a camel-case key. Null values
 * are skipped on write, and absent keys leave defaults on read. Status and type travel as enum
 * text through StringEnumConverter. Every setter raises PropertyChanged only when the new value
 * differs, and RaisePropertyChanged copies the handler before invoking it.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Payment.API.NFe.IO.Enum;

    /// <summary>
    /// Tomador de uma nota fiscal de serviço emitida.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Person : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until read from JSON or assigned. Nothing here generates it.
        /// </summary>
        private string _id;
        private string _name;
        /// <summary>
        /// A double written as a JSON number. Whole values up to 2^53 are exact, and leading zeros
        /// of a digit string are not kept.
        /// </summary>
        private double? _federalTaxNumber;
        /// <summary>
        /// Kept as a string, unlike the federal number, so its exact characters, including leading
        /// zeros, survive the round trip.
        /// </summary>
        private string _municipalTaxNumber;
        private string _email;
        /// <summary>
        /// Pre-built, so Address reads as an empty object instead of null when the JSON has no
        /// address key.
        /// </summary>
        private Address _address = new Address();
        /// <summary>
        /// Status and type are nullable, so each can be left unset and is then omitted, rather than
        /// falling back to its enum's zero member.
        /// </summary>
        private EnumPersonStatus? _status;
        private EnumPersonType? _type;

        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        [JsonProperty("federalTaxNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? FederalTaxNumber
        {
            get { return _federalTaxNumber; }
            set
            {
                if (_federalTaxNumber != value)
                {
                    _federalTaxNumber = value;
                    RaisePropertyChanged("FederalTaxNumber");
                }
            }
        }

        [JsonProperty("municipalTaxNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MunicipalTaxNumber
        {
            get { return _municipalTaxNumber; }
            set
            {
                if (_municipalTaxNumber != value)
                {
                    _municipalTaxNumber = value;
                    RaisePropertyChanged("MunicipalTaxNumber");
                }
            }
        }

        [JsonProperty("email", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        [JsonProperty("address", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Address Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged("Address");
                }
            }
        }

        /// <summary>
        /// A value read as text must match a member of EnumPersonStatus, or FromJson throws.
        /// </summary>
        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumPersonStatus? Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Written as text. Reading accepts only names known to EnumPersonType.
        /// </summary>
        [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumPersonType? Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Default settings are used, so dates, enums without a converter and numbers follow
        /// Json.NET's standard formats.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Unknown keys are skipped. Missing keys leave every property null except Address, which
        /// stays the pre-built empty one.
        /// </summary>
        public static Person FromJson(string data)
        {
            return JsonConvert.DeserializeObject<Person>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy prevents a NullReferenceException if the last subscriber detaches on
            // another thread between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
