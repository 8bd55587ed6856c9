using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Transactions
{
    /// <summary>
    /// A list wrapper. OptIn keeps the backing field and the event out of the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TransactionsCollectionResource : INotifyPropertyChanged
    {
        private ObservableCollection<TransactionsResource> _transactions;

        /// <summary>
        /// On read, a missing or null "transactions" key leaves the current collection unchanged,
        /// so it stays null on a fresh instance. On write, a null collection is omitted.
        /// </summary>
        [JsonProperty("transactions", Required = Required.Default,
            NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<TransactionsResource> Transactions
        {
            get { return _transactions; }
            set
            {
                // Only replacing the collection raises the event. In-place changes rely on the
                // collection's own notifications.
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
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static TransactionsCollectionResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<TransactionsCollectionResource>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot null it between
            // the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
