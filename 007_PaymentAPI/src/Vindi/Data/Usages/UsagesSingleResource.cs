using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Usages
{
    /// <summary>
    /// Only members marked with JsonProperty are read or written, so the backing field and the
    /// event never appear in the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UsagesSingleResource : INotifyPropertyChanged
    {
        private ObservableCollection<UsagesResource> _usages;

        /// <summary>
        /// The JSON key is the singular "usage". On read, a missing or null value leaves the
        /// current collection as it is. On write, a null collection is left out.
        /// </summary>
        [JsonProperty("usage", Required = Required.Default,
            NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<UsagesResource> Usages
        {
            get { return _usages; }
            set
            {
                // The comparison is by reference. Assigning a new collection raises the event even
                // if it holds the same items. Adding or removing items in the current collection
                // does not raise it here.
                if (_usages != value)
                {
                    _usages = value;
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
        public static UsagesSingleResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<UsagesSingleResource>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied first so that an unsubscribe between the null check and the
            // call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
