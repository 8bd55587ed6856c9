/*
 * Holds one payment transaction as JSON data: its type, status, amount, installments, gateway
 * reply, fraud-check result and timestamps, plus nested gateway, payment profile, charge, customer
 * and payment method objects. Every property keeps its value in a private backing property and
 * raises PropertyChanged only when an assignment changes it. ToJson and FromJson convert the whole
 * object graph with Json.NET, and each nested object is mapped through its own type.
 * GatewayResponseFields is nested under the "gateway_response_fields" key and exposes a single
 * property of its own.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Charges;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Subscriptions;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Transactions
{
    /// <summary>
    /// OptIn limits serialization to members marked JsonProperty, so each value appears once, under
    /// its public property's key.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TransactionsResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Private auto-properties serve as backing stores here; they carry no JsonProperty, so
        /// Json.NET skips them.
        /// </summary>
        private int _id { get; set; }
        private string _transaction_type { get; set; }
        private string _status { get; set; }
        /// <summary>
        /// Amount and the fraud score are double?, so a missing key or a JSON null keeps them null.
        /// As binary floating point, a value such as 0.1 is not stored exactly.
        /// </summary>
        private double? _amount { get; set; }
        private int? _installments { get; set; }
        private string _gateway_message { get; set; }
        private string _gateway_response_code { get; set; }
        private string _gateway_authorization { get; set; }
        private string _gateway_transaction_id { get; set; }
        private GatewayResponseFields _gateway_response_fields { get; set; }
        private double? _fraud_detector_score { get; set; }
        private string _fraud_detector_status { get; set; }
        private string _fraud_detector_id { get; set; }
        /// <summary>
        /// Timestamps are kept as the raw JSON strings; no date parsing or time-zone handling
        /// happens in this class.
        /// </summary>
        private string _created_at { get; set; }
        private string _updated_at { get; set; }
        private Gateway _gateway { get; set; }
        private PaymentProfile _payment_profile { get; set; }
        private ChargesResource _charge { get; set; }
        private ClientResource _customer { get; set; }
        private PaymentMethod _payment_method { get; set; }

        /// <summary>
        /// With Required.Default a missing "id" key is not an error and Id stays 0; [Required] only
        /// matters to DataAnnotations validation.
        /// </summary>
        [JsonProperty("id", Required = Required.Default)]
        [Required]
        public int Id
        {
            get { return _id; }
            set
            {
                // The event fires only on a real change: Id 10 to 10 raises nothing, 10 to 11
                // raises "Id" once.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("transaction_type")]
        public string TransactionType
        {
            get { return _transaction_type; }
            set
            {
                if (_transaction_type != value)
                {
                    _transaction_type = value;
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
        [JsonProperty("amount")]
        public double? Amount
        {
            get { return _amount; }
            set
            {
                // NaN never equals itself, so assigning NaN again to an Amount that already holds
                // NaN still raises the event each time.
                if (_amount != value)
                {
                    _amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Installments is int?, so a transaction without that key keeps null instead of 0.
        /// </summary>
        [JsonProperty("installments")]
        public int? Installments
        {
            get { return _installments; }
            set
            {
                if (_installments != value)
                {
                    _installments = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("gateway_message")]
        public string GatewayMessage
        {
            get { return _gateway_message; }
            set
            {
                if (_gateway_message != value)
                {
                    _gateway_message = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("gateway_response_code")]
        public string GatewayResponseCode
        {
            get { return _gateway_response_code; }
            set
            {
                if (_gateway_response_code != value)
                {
                    _gateway_response_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("gateway_authorization")]
        public string GatewayAuthorization
        {
            get { return _gateway_authorization; }
            set
            {
                if (_gateway_authorization != value)
                {
                    _gateway_authorization = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("gateway_transaction_id")]
        public string GatewayTransactionId
        {
            get { return _gateway_transaction_id; }
            set
            {
                if (_gateway_transaction_id != value)
                {
                    _gateway_transaction_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// This nested object is null when the key is missing or null, so check it before reading
        /// StoneIdRcptTxId.
        /// </summary>
        [JsonProperty("gateway_response_fields")]
        public GatewayResponseFields GatewayResponseFields
        {
            get { return _gateway_response_fields; }
            set
            {
                // For these object-typed properties, != compares references unless the type
                // defines its own operator. Assigning a new instance with equal contents therefore
                // still raises the event.
                if (_gateway_response_fields != value)
                {
                    _gateway_response_fields = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("fraud_detector_score")]
        public double? FraudDetectorScore
        {
            get { return _fraud_detector_score; }
            set
            {
                if (_fraud_detector_score != value)
                {
                    _fraud_detector_score = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("fraud_detector_status")]
        public string FraudDetectorStatus
        {
            get { return _fraud_detector_status; }
            set
            {
                if (_fraud_detector_status != value)
                {
                    _fraud_detector_status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("fraud_detector_id")]
        public string FraudDetectorId
        {
            get { return _fraud_detector_id; }
            set
            {
                if (_fraud_detector_id != value)
                {
                    _fraud_detector_id = value;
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

        [JsonProperty("gateway")]
        public Gateway Gateway
        {
            get { return _gateway; }
            set
            {
                if (_gateway != value)
                {
                    _gateway = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_profile")]
        public PaymentProfile PaymentProfile
        {
            get { return _payment_profile; }
            set
            {
                if (_payment_profile != value)
                {
                    _payment_profile = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("charge")]
        public ChargesResource Charge
        {
            get { return _charge; }
            set
            {
                if (_charge != value)
                {
                    _charge = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("customer")]
        public ClientResource Customer
        {
            get { return _customer; }
            set
            {
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_method")]
        public PaymentMethod PaymentMethod
        {
            get { return _payment_method; }
            set
            {
                if (_payment_method != value)
                {
                    _payment_method = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Ocorre quando uma propriedade deste recurso é alterada
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Converte este recurso para uma representação em Json
        /// </summary>
        public string ToJson()
        {
            // Nested objects are serialized as well; a property holding null is written as JSON
            // null, because no NullValueHandling is set here.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static TransactionsResource FromJson(string data)
        {
            // Json.NET builds the object and then assigns through the setters before any handler
            // can subscribe, so those assignments notify no one. Nested objects are created the
            // same way, and a JSON literal null returns null.
            return JsonConvert.DeserializeObject<TransactionsResource>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps the null check and the call on the same delegate.
            // CallerMemberName supplies the C# name, such as "GatewayMessage", not the key
            // "gateway_message".
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// This class has no JsonObject attribute, so Json.NET's default opt-out mode applies and
    /// public properties are serialized. Its only public property already carries an explicit key,
    /// and the private backing property is skipped.
    /// </summary>
    public class GatewayResponseFields
    {
        private string _stoneIdRcptTxId { get; set; }

        [JsonProperty("stone_id_rcpt_tx_id")]
        public string StoneIdRcptTxId
        {
            get { return _stoneIdRcptTxId; }
            set
            {
                // The string comparison checks contents, so re-assigning an equal string raises
                // nothing, while changing null to "" does raise.
                if (_stoneIdRcptTxId != value)
                {
                    _stoneIdRcptTxId = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Ocorre quando uma propriedade deste recurso é alterada
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The same local-copy pattern as in TransactionsResource guards against the handler
            // list becoming empty between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
