namespace Payment.API.NFe.IO
{
    using System = global::System;

    /// <summary>
    ///     Representação da prestação de serviços do NFe.io
    ///     <br />
    ///     Essa definição é utilizada para exportar e importar as propriedades e estruturas
    ///     dos dados do fornecedor de notas fiscais de serviços eletrônicos, objetivando eficiência
    ///     e robustez da aplicação.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class ServiceInvoiceResource : System.ComponentModel.INotifyPropertyChanged
    {
        private string _id;
        private Enum.EnumServiceInvoiceResourceEnvironment _environment;
        private Enum.EnumServiceInvoiceResourceFlowStatus? _flowStatus;
        private string _flowMessage;
        private LegalPerson _provider = new LegalPerson();
        private Person _borrower = new Person();
        private double? _batchNumber;
        private string _batchCheckNumber;
        private int? _number;
        private string _checkCode;
        private Enum.EnumServiceInvoiceResourceStatus? _status;
        private Enum.EnumServiceInvoiceResourceRpsType? _rpsType;
        private Enum.EnumServiceInvoiceResourceRpsStatus? _rpsStatus;
        private Enum.EnumServiceInvoiceResourceTaxationType? _taxationType;
        private System.DateTime? _issuedOn;
        private System.DateTime? _cancelledOn;
        private string _rpsSerialNumber;
        private int? _rpsNumber;
        private string _cityServiceCode;
        private string _federalServiceCode;
        private string _description;
        private double? _servicesAmount;
        private double? _deductionsAmount;
        private double? _discountUnconditionedAmount;
        private double? _discountConditionedAmount;
        private double? _baseTaxAmount;
        private double? _issRate;
        private double? _issTaxAmount;
        private double? _irAmountWithheld;
        private double? _pisAmountWithheld;
        private double? _cofinsAmountWithheld;
        private double? _csllAmountWithheld;
        private double? _inssAmountWithheld;
        private double? _issAmountWithheld;
        private double? _othersAmountWithheld;
        private double? _amountWithheld;
        private double? _amountNet;
        private ServiceInvoiceApproximateTaxesResource _approximateTax = new ServiceInvoiceApproximateTaxesResource();
        private System.DateTime? _createdOn;
        private System.DateTime? _modifiedOn;

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id
        {
            get
            {
                return _id;
            }
            
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        ///     Sinalizador de ambiente
        /// </summary>
        [Newtonsoft.Json.JsonProperty("environment", Required = Newtonsoft.Json.Required.AllowNull)]
        [System.ComponentModel.DataAnnotations.Required]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.EnumServiceInvoiceResourceEnvironment Environment
        {
            get
            {
                return _environment;
            }
            
            set
            {
                if (_environment != value)
                {
                    _environment = value;
                    RaisePropertyChanged("Environment");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("flowStatus", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.EnumServiceInvoiceResourceFlowStatus? FlowStatus
        {
            get
            {
                return _flowStatus;
            }
            
            set
            {
                if (_flowStatus != value)
                {
                    _flowStatus = value;
                    RaisePropertyChanged("FlowStatus");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("flowMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FlowMessage
        {
            get
            {
                return _flowMessage;
            }
            
            set
            {
                if (_flowMessage != value)
                {
                    _flowMessage = value;
                    RaisePropertyChanged("FlowMessage");
                }
            }
        }

        /// <summary>
        ///     Prestador
        /// </summary>
        [Newtonsoft.Json.JsonProperty("provider", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public LegalPerson Provider
        {
            get
            {
                return _provider;
            }
            
            set
            {
                if (_provider != value)
                {
                    _provider = value;
                    RaisePropertyChanged("Provider");
                }
            }
        }

        /// <summary>
        ///     Tomador
        /// </summary>
        [Newtonsoft.Json.JsonProperty("borrower", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Person Borrower
        {
            get
            {
                return _borrower;
            }
            
            set
            {
                if (_borrower != value)
                {
                    _borrower = value;
                    RaisePropertyChanged("Borrower");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("batchNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BatchNumber
        {
            get
            {
                return _batchNumber;
            }
            
            set
            {
                if (_batchNumber != value)
                {
                    _batchNumber = value;
                    RaisePropertyChanged("BatchNumber");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("batchCheckNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BatchCheckNumber
        {
            get
            {
                return _batchCheckNumber;
            }
            
            set
            {
                if (_batchCheckNumber != value)
                {
                    _batchCheckNumber = value;
                    RaisePropertyChanged("BatchCheckNumber");
                }
            }
        }

        /// <summary>
        ///     Número da NFS-e
        /// </summary>
        [Newtonsoft.Json.JsonProperty("number", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Number
        {
            get
            {
                return _number;
            }
            
            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("checkCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CheckCode
        {
            get
            {
                return _checkCode;
            }
            
            set
            {
                if (_checkCode != value)
                {
                    _checkCode = value;
                    RaisePropertyChanged("CheckCode");
                }
            }
        }

        /// <summary>
        ///     Status do processamento da NFS-e
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.EnumServiceInvoiceResourceStatus? Status
        {
            get
            {
                return _status;
            }
            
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
        ///     Tipo de RPS
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rpsType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.EnumServiceInvoiceResourceRpsType? RpsType
        {
            get
            {
                return _rpsType;
            }
            
            set
            {
                if (_rpsType != value)
                {
                    _rpsType = value;
                    RaisePropertyChanged("RpsType");
                }
            }
        }

        /// <summary>
        ///     Status do RPS
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rpsStatus", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.EnumServiceInvoiceResourceRpsStatus? RpsStatus
        {
            get
            {
                return _rpsStatus;
            }
            
            set
            {
                if (_rpsStatus != value)
                {
                    _rpsStatus = value;
                    RaisePropertyChanged("RpsStatus");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("taxationType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Enum.EnumServiceInvoiceResourceTaxationType? TaxationType
        {
            get
            {
                return _taxationType;
            }
            
            set
            {
                if (_taxationType != value)
                {
                    _taxationType = value;
                    RaisePropertyChanged("TaxationType");
                }
            }
        }

        /// <summary>
        ///     Data de emissão da NFS-e
        /// </summary>
        [Newtonsoft.Json.JsonProperty("issuedOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? IssuedOn
        {
            get
            {
                return _issuedOn;
            }
            
            set
            {
                if (_issuedOn != value)
                {
                    _issuedOn = value;
                    RaisePropertyChanged("IssuedOn");
                }
            }
        }

        /// <summary>
        ///     Data de cancelamento
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cancelledOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? CancelledOn
        {
            get
            {
                return _cancelledOn;
            }
            
            set
            {
                if (_cancelledOn != value)
                {
                    _cancelledOn = value;
                    RaisePropertyChanged("CancelledOn");
                }
            }
        }

        /// <summary>
        ///     A série do RPS será exclusiva do emissor – aceita qualquer valor de caractere
        ///     de A-Z, incluindo o espaço em branco.
        ///     O valor que não for preenchido remeterá o caractere de espaço (" ").
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rpsSerialNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RpsSerialNumber
        {
            get
            {
                return _rpsSerialNumber;
            }
            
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
        ///     Número do RPS informado pelo tomador
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rpsNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RpsNumber
        {
            get
            {
                return _rpsNumber;
            }
            
            set
            {
                if (_rpsNumber != value)
                {
                    _rpsNumber = value;
                    RaisePropertyChanged("RpsNumber");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("cityServiceCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CityServiceCode
        {
            get
            {
                return _cityServiceCode;
            }
            
            set
            {
                if (_cityServiceCode != value)
                {
                    _cityServiceCode = value;
                    RaisePropertyChanged("CityServiceCode");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("federalServiceCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FederalServiceCode
        {
            get
            {
                return _federalServiceCode;
            }
            
            set
            {
                if (_federalServiceCode != value)
                {
                    _federalServiceCode = value;
                    RaisePropertyChanged("FederalServiceCode");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description
        {
            get
            {
                return _description;
            }
            
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("servicesAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ServicesAmount
        {
            get
            {
                return _servicesAmount;
            }
            
            set
            {
                if (_servicesAmount != value)
                {
                    _servicesAmount = value;
                    RaisePropertyChanged("ServicesAmount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("deductionsAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DeductionsAmount
        {
            get
            {
                return _deductionsAmount;
            }
            
            set
            {
                if (_deductionsAmount != value)
                {
                    _deductionsAmount = value;
                    RaisePropertyChanged("DeductionsAmount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("discountUnconditionedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DiscountUnconditionedAmount
        {
            get
            {
                return _discountUnconditionedAmount;
            }
            
            set
            {
                if (_discountUnconditionedAmount != value)
                {
                    _discountUnconditionedAmount = value;
                    RaisePropertyChanged("DiscountUnconditionedAmount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("discountConditionedAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DiscountConditionedAmount
        {
            get
            {
                return _discountConditionedAmount;
            }
            
            set
            {
                if (_discountConditionedAmount != value)
                {
                    _discountConditionedAmount = value;
                    RaisePropertyChanged("DiscountConditionedAmount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("baseTaxAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? BaseTaxAmount
        {
            get
            {
                return _baseTaxAmount;
            }
            
            set
            {
                if (_baseTaxAmount != value)
                {
                    _baseTaxAmount = value;
                    RaisePropertyChanged("BaseTaxAmount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("issRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? IssRate
        {
            get
            {
                return _issRate;
            }
            
            set
            {
                if (_issRate != value)
                {
                    _issRate = value;
                    RaisePropertyChanged("IssRate");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("issTaxAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? IssTaxAmount
        {
            get
            {
                return _issTaxAmount;
            }
            
            set
            {
                if (_issTaxAmount != value)
                {
                    _issTaxAmount = value;
                    RaisePropertyChanged("IssTaxAmount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("irAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? IrAmountWithheld
        {
            get
            {
                return _irAmountWithheld;
            }
            
            set
            {
                if (_irAmountWithheld != value)
                {
                    _irAmountWithheld = value;
                    RaisePropertyChanged("IrAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("pisAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? PisAmountWithheld
        {
            get
            {
                return _pisAmountWithheld;
            }
            
            set
            {
                if (_pisAmountWithheld != value)
                {
                    _pisAmountWithheld = value;
                    RaisePropertyChanged("PisAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("cofinsAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CofinsAmountWithheld
        {
            get
            {
                return _cofinsAmountWithheld;
            }
            
            set
            {
                if (_cofinsAmountWithheld != value)
                {
                    _cofinsAmountWithheld = value;
                    RaisePropertyChanged("CofinsAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("csllAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CsllAmountWithheld
        {
            get
            {
                return _csllAmountWithheld;
            }
            
            set
            {
                if (_csllAmountWithheld != value)
                {
                    _csllAmountWithheld = value;
                    RaisePropertyChanged("CsllAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("inssAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InssAmountWithheld
        {
            get
            {
                return _inssAmountWithheld;
            }
            
            set
            {
                if (_inssAmountWithheld != value)
                {
                    _inssAmountWithheld = value;
                    RaisePropertyChanged("InssAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("issAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? IssAmountWithheld
        {
            get
            {
                return _issAmountWithheld;
            }
            
            set
            {
                if (_issAmountWithheld != value)
                {
                    _issAmountWithheld = value;
                    RaisePropertyChanged("IssAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("othersAmountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OthersAmountWithheld
        {
            get
            {
                return _othersAmountWithheld;
            }
            
            set
            {
                if (_othersAmountWithheld != value)
                {
                    _othersAmountWithheld = value;
                    RaisePropertyChanged("OthersAmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("amountWithheld", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AmountWithheld
        {
            get
            {
                return _amountWithheld;
            }
            
            set
            {
                if (_amountWithheld != value)
                {
                    _amountWithheld = value;
                    RaisePropertyChanged("AmountWithheld");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("amountNet", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? AmountNet
        {
            get
            {
                return _amountNet;
            }
            
            set
            {
                if (_amountNet != value)
                {
                    _amountNet = value;
                    RaisePropertyChanged("AmountNet");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("approximateTax", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ServiceInvoiceApproximateTaxesResource ApproximateTax
        {
            get
            {
                return _approximateTax;
            }
            
            set
            {
                if (_approximateTax != value)
                {
                    _approximateTax = value;
                    RaisePropertyChanged("ApproximateTax");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("createdOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? CreatedOn
        {
            get
            {
                return _createdOn;
            }
            
            set
            {
                if (_createdOn != value)
                {
                    _createdOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("modifiedOn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? ModifiedOn
        {
            get
            {
                return _modifiedOn;
            }
            
            set
            {
                if (_modifiedOn != value)
                {
                    _modifiedOn = value;
                    RaisePropertyChanged("ModifiedOn");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static ServiceInvoiceResource FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceInvoiceResource>(data);
        }

        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
