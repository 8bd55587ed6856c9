/*
 * Wraps one webhook under the JSON key "hooks". The inner object is created up front, so Hooks is
 * never null on a fresh instance. A missing or null "hooks" key on read leaves that empty default
 * in place.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Webhook único (chave "hooks").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class WebhookSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Because of this default, ToJson on a new instance writes {"hooks":{}} rather than {}:
        /// the inner webhook has all members null, and every one of them is dropped.
        /// </summary>
        private WebhookResource _hooks = new WebhookResource();

        [JsonProperty("hooks", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public WebhookResource Hooks
        {
            get { return _hooks; }
            set
            {
                if (_hooks != value)
                {
                    _hooks = value;
                    RaisePropertyChanged("Hooks");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static WebhookSingleResource FromJson(string data)
        {
            return JsonConvert.DeserializeObject<WebhookSingleResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
