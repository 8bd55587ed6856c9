namespace Payment.API.NFe.IO
{
    using System;
    using Payment.API.NFe.IO.Enum;
    using System.Collections.ObjectModel;
    
    using System.ComponentModel;
    
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
   
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    [JsonObject(MemberSerialization.OptIn)]
    public class LegalPersonResource : INotifyPropertyChanged
    {
        private string _id;
        private string _name;
        private string _tradeName;
        private double? _federalTaxNumber;
        private string _email;
        private DateTime? _openningDate;
        private EnumLegalPersonResourceTaxRegime? _taxRegime;
        private EnumLegalPersonResourceLegalNature? _enumLegalNature;
        private ObservableCollection<EconomicActivity> _economicActivities;
        private int? _companyRegistryNumber;
        private int? _regionalTaxNumber;
        private int? _municipalTaxNumber;
        private EnumLegalPersonResourceStatus? _status;
        private DateTime? _createdOn;
        private DateTime? _modifiedOn;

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

        [JsonProperty("name", Required = Required.Always)]
        [Required]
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

        [JsonProperty("email", Required = Required.Always)]
        [Required]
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

        [JsonProperty("address", Required = Required.Always)]
        [Required]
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

        [JsonProperty("openningDate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? OpenningDate
        {
            get { return _openningDate; }
            set 
            { 
                if (_openningDate != value)
                {
                    _openningDate = value; 
                    RaisePropertyChanged("OpenningDate");
                }
            }
        }

        [JsonProperty("taxRegime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumLegalPersonResourceTaxRegime? TaxRegime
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

        [JsonProperty("legalNature", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumLegalPersonResourceLegalNature? EnumLegalNature
        {
            get { return _enumLegalNature; }
            set 
            { 
                if (_enumLegalNature != value)
                {
                    _enumLegalNature = value; 
                    RaisePropertyChanged("EnumLegalNature");
                }
            }
        }

        [JsonProperty("economicActivities", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<EconomicActivity> EconomicActivities
        {
            get { return _economicActivities; }
            set 
            { 
                if (_economicActivities != value)
                {
                    _economicActivities = value;
                    RaisePropertyChanged("EconomicActivities");
                }
            }
        }

        [JsonProperty("companyRegistryNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? CompanyRegistryNumber
        {
            get { return _companyRegistryNumber; }
            set 
            { 
                if (_companyRegistryNumber != value)
                {
                    _companyRegistryNumber = value; 
                    RaisePropertyChanged("CompanyRegistryNumber");
                }
            }
        }

        [JsonProperty("regionalTaxNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? RegionalTaxNumber
        {
            get { return _regionalTaxNumber; }
            set 
            { 
                if (_regionalTaxNumber != value)
                {
                    _regionalTaxNumber = value; 
                    RaisePropertyChanged("RegionalTaxNumber");
                }
            }
        }

        [JsonProperty("municipalTaxNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? MunicipalTaxNumber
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

        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumLegalPersonResourceStatus? Status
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

        [JsonProperty("createdOn", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? CreatedOn
        {
            get { return _createdOn; }
            set 
            { 
                if (_createdOn != value)
                {
                    _createdOn = value; 
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }

        [JsonProperty("modifiedOn", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ModifiedOn
        {
            get { return _modifiedOn; }
            set 
            { 
                if (_modifiedOn != value)
                {
                    _modifiedOn = value; 
                    RaisePropertyChanged("ModifiedOn");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }
        
        public static LegalPersonResource FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<LegalPersonResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private Address _address = new Address();
    }

}
