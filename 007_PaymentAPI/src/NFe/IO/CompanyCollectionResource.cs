/*
 * Wraps a list of companies under the JSON key "companies", so a list response can be read with
 * FromJson and written back with ToJson. Replacing the whole list raises PropertyChanged.
 */
namespace Payment.API.NFe.IO
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Lista de empresas (chave "companies").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CompanyCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Not initialised, so Companies is null when the JSON lacks the key. Callers must check it
        /// before enumerating.
        /// </summary>
        private ObservableCollection<CompanyResource> _companies;

        [JsonProperty("companies", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<CompanyResource> Companies
        {
            get { return _companies; }
            set
            {
                if (_companies != value)
                {
                    _companies = value;
                    // Only replacing the collection reaches this event. Adding or removing items
                    // raises the collection's own CollectionChanged instead.
                    RaisePropertyChanged("Companies");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static CompanyCollectionResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<CompanyCollectionResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
