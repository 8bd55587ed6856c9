/*
 * Holds the messages array from a gateway list reply under the "messages" key. PropertyChanged is
 * raised only when a different collection instance is assigned. Edits inside the collection are
 * reported by the ObservableCollection's CollectionChanged.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Messages
{
    /// <summary>
    /// List envelope for messages (JSON key "messages").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MessagesCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Has no initializer, so Messages is null when the reply lacks the array.
        /// </summary>
        private ObservableCollection<MessagesResource> _messages { get; set; }

        [JsonProperty("messages", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<MessagesResource> Messages
        {
            get { return _messages; }
            set
            {
                if (_messages != value)
                {
                    _messages = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// A reply whose "messages" is null leaves the property null too, because
        /// NullValueHandling.Ignore skips the value instead of creating an empty collection.
        /// </summary>
        public static MessagesCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<MessagesCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
