/*
 * Wraps a single CompanyResource under the JSON key "companies", the same key the list wrapper
 * uses but holding one object instead of an array. The inner company is pre-built, so Companies is
 * usable even when the JSON lacks it.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Empresa única (chave "companies").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CompanySingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Pre-built, so the getter returns an empty company rather than null when the key is
        /// missing.
        /// </summary>
        private CompanyResource _companies = new CompanyResource();

        [JsonProperty("companies", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CompanyResource Companies
        {
            get { return _companies; }
            set
            {
                if (_companies != value)
                {
                    _companies = value;
                    RaisePropertyChanged("Companies");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static CompanySingleResource FromJson(string data)
        {
            // An array under "companies" does not fit this type and makes the call throw.
            // CompanyCollectionResource reads that shape.
            return JsonConvert.DeserializeObject<CompanySingleResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
