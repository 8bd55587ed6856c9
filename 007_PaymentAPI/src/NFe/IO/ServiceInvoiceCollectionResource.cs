/*
 * Models one page of a company's service-invoice listing: the invoices on that page plus the
 * paging counters that come with it. Every setter raises PropertyChanged only when the new value
 * differs. ToJson and FromJson map the object to and from the keys named in the JsonProperty
 * attributes. Nothing here checks that Page, TotalPages and TotalResults agree with each other or
 * with the number of invoices in the collection.
 */
namespace Payment.API.NFe.IO
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Página de notas fiscais de serviço de uma empresa.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ServiceInvoiceCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts null and stays null when "serviceInvoices" is absent or null in the input, so
        /// callers must check before enumerating.
        /// </summary>
        private ObservableCollection<ServiceInvoiceResource> _serviceInvoices;
        private long? _totalResults;
        private int? _totalPages;
        /// <summary>
        /// The counters are nullable, so a missing key reads as null, not 0; this lets a caller
        /// tell "not reported" apart from a real zero.
        /// </summary>
        private int? _page;

        [JsonProperty("serviceInvoices", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<ServiceInvoiceResource> ServiceInvoices
        {
            get { return _serviceInvoices; }
            set
            {
                // Compares collection references, so adding or removing invoices in place raises
                // no PropertyChanged here. Only the collection's own CollectionChanged reports
                // that.
                if (_serviceInvoices != value)
                {
                    _serviceInvoices = value;
                    RaisePropertyChanged("ServiceInvoices");
                }
            }
        }

        [JsonProperty("totalResults", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? TotalResults
        {
            get { return _totalResults; }
            set
            {
                if (_totalResults != value)
                {
                    _totalResults = value;
                    RaisePropertyChanged("TotalResults");
                }
            }
        }

        [JsonProperty("totalPages", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TotalPages
        {
            get { return _totalPages; }
            set
            {
                if (_totalPages != value)
                {
                    _totalPages = value;
                    RaisePropertyChanged("TotalPages");
                }
            }
        }

        [JsonProperty("page", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Page
        {
            get { return _page; }
            set
            {
                if (_page != value)
                {
                    _page = value;
                    RaisePropertyChanged("Page");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Keys in the input that no JsonProperty attribute names are ignored. A malformed string
        /// throws a JsonException from Newtonsoft.Json.
        /// </summary>
        public static ServiceInvoiceCollectionResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<ServiceInvoiceCollectionResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
