/*
 * Models a city as a code and a name, both strings, serialized with Json.NET and raising
 * PropertyChanged only when a value actually changes. Both fields start null and are omitted from
 * the output until set.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Município: código IBGE e nome.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class City : INotifyPropertyChanged
    {
        private string _code;
        private string _name;

        /// <summary>
        /// Kept as a string, so leading zeros survive the round trip and the value is written as a
        /// JSON string rather than a number.
        /// </summary>
        [JsonProperty("code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged("Code");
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

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A JSON object without these keys gives a City whose Code and Name are both null.
        /// </summary>
        public static City FromJson(string data)
        {
            return JsonConvert.DeserializeObject<City>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy guards against the last subscriber detaching between the null check
            // and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
