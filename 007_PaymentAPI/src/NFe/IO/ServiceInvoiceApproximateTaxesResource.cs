/*
 * Holds the approximate-tax block of a service invoice as a Newtonsoft.Json model that also
 * reports edits through INotifyPropertyChanged. Each setter stores the new value and raises
 * PropertyChanged only when it differs from the stored one. ToJson and FromJson convert the object
 * to and from JSON, and because of OptIn only the three JsonProperty members take part.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Tributos aproximados de uma nota fiscal de serviço.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ServiceInvoiceApproximateTaxesResource : INotifyPropertyChanged
    {
        private string _source;
        private string _version;
        /// <summary>
        /// Nullable, so an absent or null "totalRate" key leaves it null rather than 0. A change
        /// from null to 0.0 still counts as a change and raises the event.
        /// </summary>
        private double? _totalRate;

        /// <summary>
        /// Required.Default lets the key be missing or null on read, and NullValueHandling.Ignore
        /// drops a null Source from ToJson output instead of writing "source": null.
        /// </summary>
        [JsonProperty("source", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Source
        {
            get { return _source; }
            set
            {
                // String inequality compares contents, so assigning an equal but distinct string
                // instance raises no event.
                if (_source != value)
                {
                    _source = value;
                    RaisePropertyChanged("Source");
                }
            }
        }

        [JsonProperty("version", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    RaisePropertyChanged("Version");
                }
            }
        }

        [JsonProperty("totalRate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalRate
        {
            get { return _totalRate; }
            set
            {
                if (_totalRate != value)
                {
                    _totalRate = value;
                    RaisePropertyChanged("TotalRate");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static ServiceInvoiceApproximateTaxesResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<ServiceInvoiceApproximateTaxesResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local before the null check means a subscriber that
            // detaches between the check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
