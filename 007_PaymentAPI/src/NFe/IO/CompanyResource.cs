/*
 * Represents the company that issues service invoices: identity, tax numbers, address, tax
 * regimes, the Rps numbering fields, environment and fiscal status. Every property is nullable or
 * a reference type, and NullValueHandling.Ignore drops unset ones from ToJson output, so a partial
 * object writes only what was set. Enum-typed properties pass through StringEnumConverter and
 * travel as text. Each setter stores a value only on change and then raises PropertyChanged
 * through RaisePropertyChanged.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Payment.API.NFe.IO.Enum;

    /// <summary>
    /// Empresa (prestador) que emite as notas fiscais de serviço.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CompanyResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts null and is only filled from JSON or by assignment. This type never generates it.
        /// </summary>
        private string _id;
        private string _name;
        private string _tradeName;
        /// <summary>
        /// Stored as a double, so the value is written as a JSON number and leading zeros of a
        /// digit string are not kept.
        /// </summary>
        private double? _federalTaxNumber;
        private string _email;
        /// <summary>
        /// Pre-built so Address can be read at once. A JSON address object fills it, and an absent
        /// key leaves it empty.
        /// </summary>
        private Address _address = new Address();
        private string _municipalTaxNumber;
        /// <summary>
        /// The four enum fields are nullable, so "not set" is distinct from each enum's zero
        /// member, and an unset one is omitted from the JSON.
        /// </summary>
        private EnumCompanyResourceTaxRegime? _taxRegime;
        private EnumCompanyResourceSpecialTaxRegime? _specialTaxRegime;
        private string _rpsSerialNumber;
        /// <summary>
        /// Must fit in Int32, so values up to 2,147,483,647 are accepted. A larger JSON number
        /// fails deserialization.
        /// </summary>
        private int? _rpsNumber;
        private EnumCompanyResourceEnvironment? _environment;
        private EnumCompanyResourceFiscalStatus? _fiscalStatus;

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

        [JsonProperty("tradeName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TradeName
        {
            get { return _tradeName; }
            set
            {
                if (_tradeName != value)
                {
                    _tradeName = value;
                    RaisePropertyChanged("TradeName");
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

        /// <summary>
        /// StringEnumConverter writes the member name, or its EnumMember value when one is given,
        /// instead of the number. On reading, text that matches no member throws.
        /// </summary>
        [JsonProperty("taxRegime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumCompanyResourceTaxRegime? TaxRegime
        {
            get { return _taxRegime; }
            set
            {
                if (_taxRegime != value)
                {
                    _taxRegime = value;
                    RaisePropertyChanged("TaxRegime");
                }
            }
        }

        [JsonProperty("specialTaxRegime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumCompanyResourceSpecialTaxRegime? SpecialTaxRegime
        {
            get { return _specialTaxRegime; }
            set
            {
                if (_specialTaxRegime != value)
                {
                    _specialTaxRegime = value;
                    RaisePropertyChanged("SpecialTaxRegime");
                }
            }
        }

        [JsonProperty("rpsSerialNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string RpsSerialNumber
        {
            get { return _rpsSerialNumber; }
            set
            {
                if (_rpsSerialNumber != value)
                {
                    _rpsSerialNumber = value;
                    RaisePropertyChanged("RpsSerialNumber");
                }
            }
        }

        /// <summary>
        /// Both 7 and null are valid states: 7 is written as a number, and null leaves the key out.
        /// </summary>
        [JsonProperty("rpsNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? RpsNumber
        {
            get { return _rpsNumber; }
            set
            {
                if (_rpsNumber != value)
                {
                    _rpsNumber = value;
                    RaisePropertyChanged("RpsNumber");
                }
            }
        }

        [JsonProperty("environment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumCompanyResourceEnvironment? Environment
        {
            get { return _environment; }
            set
            {
                if (_environment != value)
                {
                    _environment = value;
                    RaisePropertyChanged("Environment");
                }
            }
        }

        [JsonProperty("fiscalStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumCompanyResourceFiscalStatus? FiscalStatus
        {
            get { return _fiscalStatus; }
            set
            {
                if (_fiscalStatus != value)
                {
                    _fiscalStatus = value;
                    RaisePropertyChanged("FiscalStatus");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With every field null except the empty Address, the output is an object holding only an
        /// address entry.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Unknown keys are ignored, and enum text must match a member of the target enum or the
        /// call throws.
        /// </summary>
        public static CompanyResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<CompanyResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // RaisePropertyChanged is virtual, so a subclass can override it to see every change
            // before or instead of the event.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
