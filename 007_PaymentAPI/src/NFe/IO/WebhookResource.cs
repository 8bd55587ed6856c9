/*
 * Describes a webhook registration: the URL to call, the content type, the secret, the event names
 * it listens to and its status. Every property follows the same change-notifying pattern, raising
 * PropertyChanged with the property's name only when the value actually changes. Status goes
 * through StringEnumConverter, so it travels as the enum member's name. The other members are
 * plain JSON strings or a string array.
 */
namespace Payment.API.NFe.IO
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Payment.API.NFe.IO.Enum;

    /// <summary>
    /// Webhook: url chamada nos eventos da conta.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class WebhookResource : INotifyPropertyChanged
    {
        private string _id;
        private string _url;
        private string _contentType;
        /// <summary>
        /// Serialized like any other member, so ToJson writes it whenever it is non-null.
        /// </summary>
        private string _secret;
        /// <summary>
        /// Event names are kept as free strings, and nothing here checks them against a known list.
        /// </summary>
        private ObservableCollection<string> _events;
        private EnumWebhookResourceStatus? _status;

        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [JsonProperty("url", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged("Url");
                }
            }
        }

        [JsonProperty("contentType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ContentType
        {
            get { return _contentType; }
            set
            {
                if (_contentType != value)
                {
                    _contentType = value;
                    RaisePropertyChanged("ContentType");
                }
            }
        }

        [JsonProperty("secret", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Secret
        {
            get { return _secret; }
            set
            {
                if (_secret != value)
                {
                    _secret = value;
                    RaisePropertyChanged("Secret");
                }
            }
        }

        [JsonProperty("events", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<string> Events
        {
            get { return _events; }
            set
            {
                // Reference comparison: appending to the existing collection does not raise
                // PropertyChanged. Replacing it with a new instance does, even when the contents
                // are equal.
                if (_events != value)
                {
                    _events = value;
                    RaisePropertyChanged("Events");
                }
            }
        }

        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumWebhookResourceStatus? Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Keys missing from the input leave the matching members null, including Status.
        /// </summary>
        public static WebhookResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<WebhookResource>(data);
        }

        /// <summary>
        /// The setters in this class pass the property name explicitly, so CallerMemberName only
        /// supplies a value when a caller omits the argument.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
