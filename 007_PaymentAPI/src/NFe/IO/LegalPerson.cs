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
    public class LegalPerson : INotifyPropertyChanged
    {
        private string _tradeName;
        private DateTime? _openningDate;
        private EnumLegalPersonTaxRegime? _taxRegime;
        private EnumLegalPersonSpecialTaxRegime? _specialTaxRegime;
        private EnumLegalPersonLegalNature? _legalNature;
        private  ObservableCollection<EconomicActivity> _economicActivities;
        private int? _companyRegistryNumber;
        private int? _regionalTaxNumber;
        private string _municipalTaxNumber;
        private double? _issRate;
        private string _parentId;
        private string _id;
        private string _name;
        private double? _federalTaxNumber;
        private string _email;
        private EnumLegalPersonStatus? _status;
        private EnumLegalPersonType? _type;
        private DateTime? _createdOn;
        private DateTime? _modifiedOn;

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
        public EnumLegalPersonTaxRegime? TaxRegime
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
        public EnumLegalPersonSpecialTaxRegime? SpecialTaxRegime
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

        [JsonProperty("legalNature", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumLegalPersonLegalNature? LegalNature
        {
            get { return _legalNature; }
            set 
            { 
                if (_legalNature != value)
                {
                    _legalNature = value; 
                    RaisePropertyChanged("LegalNature");
                }
            }
        }

        [JsonProperty("economicActivities", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public  ObservableCollection<EconomicActivity> EconomicActivities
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

        [JsonProperty("issRate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? IssRate
        {
            get { return _issRate; }
            set 
            { 
                if (_issRate != value)
                {
                    _issRate = value; 
                    RaisePropertyChanged("IssRate");
                }
            }
        }

        [JsonProperty("parentId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ParentId
        {
            get { return _parentId; }
            set 
            { 
                if (_parentId != value)
                {
                    _parentId = value; 
                    RaisePropertyChanged("ParentId");
                }
            }
        }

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

        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumLegalPersonStatus? Status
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

        [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumLegalPersonType? Type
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
        
        public static LegalPerson FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<LegalPerson>(data);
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
