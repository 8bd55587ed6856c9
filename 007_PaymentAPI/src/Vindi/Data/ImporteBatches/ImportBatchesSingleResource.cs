/*
 * Wraps one import batch under the "import_batch" key so a single-item gateway reply can be parsed
 * with FromJson and written back with ToJson. Subscribers are notified when the wrapped batch is
 * replaced.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ImporteBatches
{
    /// <summary>
    /// Single import-batch envelope (JSON key "import_batch").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ImportBatchesSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// The initial empty batch keeps ImportBatch non-null after parsing a reply that lacks the
        /// key or sends null for it.
        /// </summary>
        private ImportBatchesResource _import_batch { get; set; } = new ImportBatchesResource();

        [JsonProperty("import_batch", NullValueHandling = NullValueHandling.Ignore)]
        public ImportBatchesResource ImportBatch
        {
            get { return _import_batch; }
            set
            {
                // This is a reference comparison: assigning the same instance raises nothing,
                // while a new instance with identical fields still raises an event.
                if (_import_batch != value)
                {
                    _import_batch = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ImportBatchesSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<ImportBatchesSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
