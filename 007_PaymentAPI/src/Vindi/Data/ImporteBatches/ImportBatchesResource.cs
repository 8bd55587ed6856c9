/*
 * Models one import batch as the gateway returns it. Because of opt-in mode, only the fields
 * marked JsonProperty take part in serialization. Each setter stores its value and raises
 * PropertyChanged under its own name through RaisePropertyChanged, so a bound view sees only real
 * changes.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.ImporteBatches
{
    /// <summary>
    /// A batch of a bank return file imported for direct debit.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ImportBatchesResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _status { get; set; }
        /// <summary>
        /// Kept as the raw timestamp text. Nothing here parses it, and the setter compares it as a
        /// string.
        /// </summary>
        private string _created_at { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                // A reply without "id" leaves the int at 0, and assigning the same value again
                // raises no event.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get { return _created_at; }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ImportBatchesResource FromJson(string data) { return JsonConvert.DeserializeObject<ImportBatchesResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // null check and the call cannot cause a null dereference. CallerMemberName supplies
            // the property name, for example "Status".
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
