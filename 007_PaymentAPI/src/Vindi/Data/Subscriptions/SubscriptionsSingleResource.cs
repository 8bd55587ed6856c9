/*
 * Wraps one subscription under the JSON key "subscription", so FromJson can read an object nested
 * that way and expose it as a SubscriptionsResource. The guarded setter and PropertyChanged follow
 * the same pattern as the other data classes.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SubscriptionsSingleResource : INotifyPropertyChanged
    {
        #region Private Property
        /// <summary>
        /// Starts as an empty SubscriptionsResource, so Subscriptions is not null on a new
        /// instance. Because null values are ignored on read, a JSON "subscription": null keeps
        /// this empty object.
        /// </summary>
        private SubscriptionsResource _subscriptions { get; set; } = new SubscriptionsResource();
        #endregion
        #region Public Property
        /// <summary>
        /// AllowNull makes FromJson throw when the "subscription" key is absent, though an explicit
        /// null is accepted.
        /// </summary>
        [JsonProperty("subscription", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
        public SubscriptionsResource Subscriptions
        {
            get
            {
                return this._subscriptions;
            }
            set
            {
                if (this._subscriptions != value)
                {
                    this._subscriptions = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region Interface

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static SubscriptionsSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<SubscriptionsSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
