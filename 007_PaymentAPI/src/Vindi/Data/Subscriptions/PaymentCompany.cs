using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    /// A payment company reference. OptIn limits the JSON to id, name and code.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentCompany : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _name { get; set; }
        private string _code { get; set; }

        /// <summary>
        /// This id has neither Required setting. An absent id reads as 0 and ToJson writes 0.
        /// </summary>
        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Name and Code compare ordinally, so a change in case alone raises the event.
        /// </summary>
        [JsonProperty("code")]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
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
            // A null name or code is written as null, not omitted.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static PaymentCompany FromJson(string data)
        {
            // Malformed JSON throws. Unknown keys are skipped under default settings.
            return JsonConvert.DeserializeObject<PaymentCompany>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local so it cannot become null between the check and the
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
