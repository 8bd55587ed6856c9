/*
 * Holds one subscription period as JSON data: an id, a billing time, a cycle number, start and end
 * times and a duration, each kept in a private backing property. Every setter stores a value only
 * when it differs from the current one and then raises PropertyChanged with that property's name.
 * ToJson and FromJson convert the object with Json.NET, which reads and writes the values through
 * these same public properties.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    /// OptIn makes Json.NET handle only members marked JsonProperty, so the private backing
    /// properties and the event never appear in the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CurrentPeriod : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _billing_at { get; set; }
        private int? _cycle { get; set; }
        private string _start_at { get; set; }
        private string _end_at { get; set; }
        private int? _duration { get; set; }

        /// <summary>
        /// Required.Default lets the "id" key be absent, in which case Id stays 0; [Required] is
        /// only read by DataAnnotations validation, not by Json.NET.
        /// </summary>
        [JsonProperty("id", Required = Required.Default)]
        [Required]
        public int Id
        {
            get { return _id; }
            set
            {
                // Comparing first means re-setting the same value is silent: Id 5 to 5 raises
                // nothing, 5 to 6 raises one event.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("billing_at")]
        public string BillingAt
        {
            get { return _billing_at; }
            set
            {
                if (_billing_at != value)
                {
                    _billing_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Cycle and Duration are nullable, so a missing key or a JSON null leaves them null rather
        /// than 0.
        /// </summary>
        [JsonProperty("cycle")]
        public int? Cycle
        {
            get { return _cycle; }
            set
            {
                // Lifted comparison on int? treats null as a value: null to 3 raises, null to null
                // does not.
                if (_cycle != value)
                {
                    _cycle = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("start_at")]
        public string StartAt
        {
            get { return _start_at; }
            set
            {
                if (_start_at != value)
                {
                    _start_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("end_at")]
        public string EndAt
        {
            get { return _end_at; }
            set
            {
                if (_end_at != value)
                {
                    _end_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("duration")]
        public int? Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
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
            // Properties holding null are written as JSON null, because no NullValueHandling is
            // set on them.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static CurrentPeriod FromJson(string data)
        {
            // Json.NET first creates the instance and then runs the setters, so no handler is
            // attached yet when the deserialized values arrive. A JSON literal null returns null.
            return JsonConvert.DeserializeObject<CurrentPeriod>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // delegate, even if a handler is removed in between. CallerMemberName supplies the C#
            // name, such as "BillingAt", not the JSON key.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
