/*
 * Holds the values of a transaction linked to a charge id: the amount, a paid time, a payment
 * method code and comments, each mapped to a snake_case JSON key. Setters store a value and raise
 * PropertyChanged only when it changes. ToJson writes the opted-in properties with Json.NET, and
 * FromJson reads JSON back through it.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Payment.API.Vindi.Data.Transactions
{
    /// <summary>
    /// OptIn keeps the private backing properties and the event out of the JSON; only the five
    /// JsonProperty members are written.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TransactionsResourcePost : INotifyPropertyChanged
    {
        private int _chargeId { get; set; }
        private double? _amount { get; set; }
        private string _paid_at { get; set; }
        private string _payment_method_code { get; set; }
        private string _comments { get; set; }

        /// <summary>
        /// Because ChargeId is a plain int, ToJson always writes "charge_id", as 0 if nothing was
        /// set. A missing key on read also leaves it at 0, without error.
        /// </summary>
        [JsonProperty("charge_id", Required = Required.Default)]
        [Required]
        public int ChargeId
        {
            get { return _chargeId; }
            set
            {
                // Setting the same charge id twice raises PropertyChanged only the first time it
                // differs: 7 to 7 is silent, 7 to 8 raises "ChargeId".
                if (_chargeId != value)
                {
                    _chargeId = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A null Amount is written as "amount": null, because no NullValueHandling is set on this
        /// property.
        /// </summary>
        [JsonProperty("amount")]
        public double? Amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    _amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_method_code")]
        public string PaymentMethodCode
        {
            get { return _paid_at; }
            set
            {
                if (_paid_at != value)
                {
                    _paid_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("paid_at")]
        public string PaidAt
        {
            get { return _payment_method_code; }
            set
            {
                if (_payment_method_code != value)
                {
                    _payment_method_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("comments")]
        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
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
            // Serializes through the public getters, so each JSON key carries whatever its
            // property's getter returns at that moment.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static TransactionsResource FromJson(string data)
        {
            // The JSON is read into a TransactionsResource, as the return type states. Json.NET's
            // default settings ignore keys with no matching property.
            return JsonConvert.DeserializeObject<TransactionsResource>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy lets the null check and the call use the same delegate.
            // CallerMemberName fills in names such as "Comments".
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
