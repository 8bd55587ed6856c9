/*
 * Models one message as the gateway returns it: its own id, the numeric id of the customer it
 * belongs to, a subject and a content body. Properties are mapped by JsonProperty name in opt-in
 * mode, and setters raise PropertyChanged only on a real change.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Messages
{
    /// <summary>
    /// A message sent to a customer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MessagesResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        /// <summary>
        /// Holds only the customer's numeric id rather than a nested customer object.
        /// </summary>
        private int _customer_id { get; set; }
        private string _subject { get; set; }
        /// <summary>
        /// Subject and content are kept exactly as sent, and nothing here trims, escapes or limits
        /// them.
        /// </summary>
        private string _content { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("customer_id")]
        public int CustomerId
        {
            get { return _customer_id; }
            set
            {
                if (_customer_id != value)
                {
                    _customer_id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("subject")]
        public string Subject
        {
            get { return _subject; }
            set
            {
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("content")]
        public string Content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    _content = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static MessagesResource FromJson(string data) { return JsonConvert.DeserializeObject<MessagesResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local before the null check stops a concurrent unsubscribe
            // from turning the call into a null dereference. CallerMemberName supplies names such
            // as "Subject".
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
