/*
 * Wraps a single period under the period key, exposed in code as Clients, so that FromJson can
 * read a one-period API response and ToJson can write one. Assigning a different PeriodsResource
 * raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Payment.API.Vindi.Data.Periods
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PeriodsSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as a new PeriodsResource, so Clients is non-null after construction. Because
        /// nulls are ignored, a missing or null period key leaves that instance in place.
        /// </summary>
        private PeriodsResource _clients = new PeriodsResource();

        [JsonProperty("period", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public PeriodsResource Clients
        {
            get
            {
                return _clients;
            }
            set
            {
                // Reference comparison: only a different instance raises PropertyChanged.
                if (_clients != value)
                {
                    _clients = value;
                    RaisePropertyChanged();
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A JSON null literal returns null, and malformed text throws a Json.NET exception.
        /// </summary>
        public static PeriodsSingleResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PeriodsSingleResource>(data);
        }
        #endregion Methods

        #region INotifyPropertyChanged members

        /// <summary>
        /// Reads the event into a local first, so the check and the invocation use the same
        /// delegate.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
