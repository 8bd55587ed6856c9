using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Transactions
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TransactionsSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// The field starts with an empty instance. If the JSON omits "transaction" or sets it to
        /// null, the result holds an instance with Id 0 instead of null.
        /// </summary>
        private TransactionsResource _transactions = new TransactionsResource();

        /// <summary>
        /// The key is the singular "transaction". Because of NullValueHandling.Ignore, a null in
        /// the JSON never clears the current value.
        /// </summary>
        [JsonProperty("transaction", Required = Required.Default,
            NullValueHandling = NullValueHandling.Ignore)]
        public TransactionsResource Transactions
        {
            get { return _transactions; }
            set
            {
                if (_transactions != value)
                {
                    _transactions = value;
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
            // The pre-built empty instance is written too. For example, a fresh object serializes
            // with "transaction" holding "id": 0 and null members.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static TransactionsSingleResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<TransactionsSingleResource>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied first so a concurrent unsubscribe cannot make it null between
            // the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
