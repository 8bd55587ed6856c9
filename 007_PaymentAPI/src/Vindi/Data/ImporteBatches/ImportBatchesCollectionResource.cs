/*
 * Holds the list of import batches parsed from a gateway reply whose array sits under
 * "import_batches". It raises PropertyChanged when the whole list is swapped for another instance.
 * Adding or removing items inside the list is reported by the ObservableCollection's own
 * CollectionChanged, not by this class.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ImporteBatches
{
    /// <summary>
    /// List envelope for import batches (JSON key "import_batches").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ImportBatchesCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Has no initializer, so ImportBatches stays null when the key is absent or null, and
        /// callers must check it before enumerating.
        /// </summary>
        private ObservableCollection<ImportBatchesResource> _import_batches { get; set; }

        [JsonProperty("import_batches", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<ImportBatchesResource> ImportBatches
        {
            get { return _import_batches; }
            set
            {
                if (_import_batches != value)
                {
                    _import_batches = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ImportBatchesCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<ImportBatchesCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
