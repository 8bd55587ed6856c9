/*
 * Wraps one message under the "message" key so single-item gateway replies parse through FromJson
 * and serialize back through ToJson. PropertyChanged is raised when the message is replaced.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Messages
{
    /// <summary>
    /// Single-message envelope (JSON key "message").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MessagesSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty message, so Message is non-null after parsing when the key is missing
        /// or null.
        /// </summary>
        private MessagesResource _message { get; set; } = new MessagesResource();

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public MessagesResource Message
        {
            get { return _message; }
            set
            {
                // Compares references, so an equal but separate message object still counts as a
                // change.
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static MessagesSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<MessagesSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
