using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Payment.API.NFe.IO.Enum;

namespace Payment.API.NFe.IO
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "6.3.6185.19861")]
    public class ServiceInvoiceIssueMessage : INotifyPropertyChanged
    {
        private Borrower _borrower = new Borrower();
        private string _cityServiceCode;
        private string _federalServiceCode;
        private string _cnaeCode;
        private string _description;
        private double _servicesAmount;
        private string _rpsSerialNumber;
        private DateTime? _issuedOn;
        private int? _rpsNumber;
        private EnumServiceInvoiceIssueMessageTaxationType? _taxationType;
        private double? _issRate;
        private double? _issTaxAmount;
        private double? _deductionsAmount;
        private double? _discountUnconditionedAmount;
        private double? _discountConditionedAmount;
        private double? _irAmountWithheld;
        private double? _pisAmountWithheld;
        private double? _cofinsAmountWithheld;
        private double? _csllAmountWithheld;
        private double? _inssAmountWithheld;
        private double? _issAmountWithheld;
        private double? _othersAmountWithheld;
        private ServiceInvoiceApproximateTaxesResource _approximateTax = new ServiceInvoiceApproximateTaxesResource();

        /// <summary>
        /// Tomador do serviço.
        /// </summary>
        [JsonProperty("borrower", Required = Required.Always)]
        [Required]
        public Borrower Borrower
        {
            get { return _borrower; }
            set
            {
                if (_borrower != value)
                {
                    _borrower = value;
                    RaisePropertyChanged("Borrower");
                }
            }
        }

        /// <summary>
        /// Código do serviço conforme tabela da prefeitura referente ao LC116, usado pelo campo CodigoMunicipioServico no XML (exemplo: 1503 para subitem 15.03 da lc116 de 03/2003). Campo obrigatório.
        /// </summary>
        [JsonProperty("cityServiceCode", Required = Required.Always)]
        [Required]
        public string CityServiceCode
        {
            get { return _cityServiceCode; }
            set
            {
                if (_cityServiceCode != value)
                {
                    _cityServiceCode = value;
                    RaisePropertyChanged("CityServiceCode");
                }
            }
        }

        [JsonProperty("federalServiceCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FederalServiceCode
        {
            get { return _federalServiceCode; }
            set
            {
                if (_federalServiceCode != value)
                {
                    _federalServiceCode = value;
                    RaisePropertyChanged("FederalServiceCode");
                }
            }
        }

        /// <summary>
        /// Código cnae, usado pelo campo CodigoCnae no XML
        /// </summary>
        [JsonProperty("cnaeCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CnaeCode
        {
            get { return _cnaeCode; }
            set
            {
                if (_cnaeCode != value)
                {
                    _cnaeCode = value;
                    RaisePropertyChanged("CnaeCode");
                }
            }
        }

        /// <summary>
        /// Descrição do serviço, usado pelo campo Discriminacao no xml.
        /// </summary>
        [JsonProperty("description", Required = Required.Always)]
        [Required]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Valor total dos serviços, usado pelo campo ValorServicos no XML. Campo obrigatório.
        /// </summary>
        [JsonProperty("servicesAmount", Required = Required.Always)]
        public double ServicesAmount
        {
            get { return _servicesAmount; }
            set
            {
                if (_servicesAmount != value)
                {
                    _servicesAmount = value;
                    RaisePropertyChanged("ServicesAmount");
                }
            }
        }

        /// <summary>
        /// Número de série do RPS (Recibo proviório de serviço) que será inserido na NFS-e, campo usado para indentificação e referência no XML. Cado este dado não seja fornecido, será usado automaticamente o valor do id do recurso criado na rota para criação da NFS-e. Somente são aceitos números e letras, máximo de 5 caracteres não podem haver espaços.
        /// </summary>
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
        /// Timestamp contendo a data e hora de quando o RPS será possivelmente emitido, campo usado para indentificação e referência no XML da NFS-e. Caso este dado não seja fornecido, será usado automaticamente o valor de new Date().toString() onde a propriedade "RpsIssueOn" é instânciada.
        /// </summary>
        [JsonProperty("issuedOn", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? IssuedOn
        {
            get { return _issuedOn; }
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
        /// Número do RPS (Recibo proviório de serviço) que será inserido na NFS-e, campo usado para indentificação e referência no XML. Cado este dado não seja fornecido, será usado automaticamente o valor do id do recurso criado na rota para criação da NFS-e. Devem ser somente números.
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

        [JsonProperty("taxationType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumServiceInvoiceIssueMessageTaxationType? TaxationType
        {
            get { return _taxationType; }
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
        /// Alíquota do iss, usado pelo campo Aliquota no XML e calculado o valor baseado no mesmo.
        /// </summary>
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

        /// <summary>
        /// Valor do imposto iss, usado pelo campo ValorIss no XML. Caso este dado não seja fornecido, este será calculado automaticamente baseado no campo iss_rate (alíquota do iss).
        /// </summary>
        [JsonProperty("issTaxAmount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? IssTaxAmount
        {
            get { return _issTaxAmount; }
            set
            {
                if (_issTaxAmount != value)
                {
                    _issTaxAmount = value;
                    RaisePropertyChanged("IssTaxAmount");
                }
            }
        }

        /// <summary>
        /// Valor das deduções, usado pelo campo ValorDeducoes no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("deductionsAmount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? DeductionsAmount
        {
            get { return _deductionsAmount; }
            set
            {
                if (_deductionsAmount != value)
                {
                    _deductionsAmount = value;
                    RaisePropertyChanged("DeductionsAmount");
                }
            }
        }

        /// <summary>
        /// Valor do desconto incondicional, usado pelo campo DescontoIncondicionado no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("discountUnconditionedAmount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? DiscountUnconditionedAmount
        {
            get { return _discountUnconditionedAmount; }
            set
            {
                if (_discountUnconditionedAmount != value)
                {
                    _discountUnconditionedAmount = value;
                    RaisePropertyChanged("DiscountUnconditionedAmount");
                }
            }
        }

        /// <summary>
        /// Valor do desconto condicionado, usado pelo campo DescontoCondicionado no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("discountConditionedAmount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? DiscountConditionedAmount
        {
            get { return _discountConditionedAmount; }
            set
            {
                if (_discountConditionedAmount != value)
                {
                    _discountConditionedAmount = value;
                    RaisePropertyChanged("DiscountConditionedAmount");
                }
            }
        }

        /// <summary>
        /// Valor de Imposto de Renda Retido na Fonte, usado pelo campo ValorIr no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("irAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? IrAmountWithheld
        {
            get { return _irAmountWithheld; }
            set
            {
                if (_irAmountWithheld != value)
                {
                    _irAmountWithheld = value;
                    RaisePropertyChanged("IrAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Valor do pis retido, usado pelo campo ValorPis no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("pisAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? PisAmountWithheld
        {
            get { return _pisAmountWithheld; }
            set
            {
                if (_pisAmountWithheld != value)
                {
                    _pisAmountWithheld = value;
                    RaisePropertyChanged("PisAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Valor da confins retida, usado pelo campo ValorCofins no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("cofinsAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? CofinsAmountWithheld
        {
            get { return _cofinsAmountWithheld; }
            set
            {
                if (_cofinsAmountWithheld != value)
                {
                    _cofinsAmountWithheld = value;
                    RaisePropertyChanged("CofinsAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Valor da csll retida, usado pelo campo ValorCsll no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("csllAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? CsllAmountWithheld
        {
            get { return _csllAmountWithheld; }
            set
            {
                if (_csllAmountWithheld != value)
                {
                    _csllAmountWithheld = value;
                    RaisePropertyChanged("CsllAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Valor do inss retido, usado pelo campo ValorInss no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("inssAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? InssAmountWithheld
        {
            get { return _inssAmountWithheld; }
            set
            {
                if (_inssAmountWithheld != value)
                {
                    _inssAmountWithheld = value;
                    RaisePropertyChanged("InssAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Valor do iss retido, usado pelo campo ValorIssRetido no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("issAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? IssAmountWithheld
        {
            get { return _issAmountWithheld; }
            set
            {
                if (_issAmountWithheld != value)
                {
                    _issAmountWithheld = value;
                    RaisePropertyChanged("IssAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Valor de outros descontos, usado pelo campo OutrasRetencoes no XML. Caso este dado não seja fornecido, este será enviado como 0.
        /// </summary>
        [JsonProperty("othersAmountWithheld", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? OthersAmountWithheld
        {
            get { return _othersAmountWithheld; }
            set
            {
                if (_othersAmountWithheld != value)
                {
                    _othersAmountWithheld = value;
                    RaisePropertyChanged("OthersAmountWithheld");
                }
            }
        }

        /// <summary>
        /// Recurso para registrar informações de impostos aproximados para estados/municípios que requerem.
        /// </summary>
        [JsonProperty("approximateTax", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ServiceInvoiceApproximateTaxesResource ApproximateTax
        {
            get { return _approximateTax; }
            set
            {
                if (_approximateTax != value)
                {
                    _approximateTax = value;
                    RaisePropertyChanged("ApproximateTax");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static ServiceInvoiceIssueMessage FromJson(string data)
        {
            return JsonConvert.DeserializeObject<ServiceInvoiceIssueMessage>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
