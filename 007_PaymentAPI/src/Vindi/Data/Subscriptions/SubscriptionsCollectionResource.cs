/*
 * Wraps a list of subscriptions that sits under the JSON key "subscriptions" and exposes it as an
 * ObservableCollection. Adding or removing items can be observed through the collection itself,
 * while replacing the whole collection raises PropertyChanged for Subscript. The guarded setter
 * follows the same pattern as the other data classes.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    ///   Gateway de pagamento
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SubscriptionsCollectionResource : INotifyPropertyChanged
    {
        #region Private Property
        private ObservableCollection<SubscriptionsResource> _subscriptions { get; set; }
        #endregion
        #region Public Property
        /// <summary>
        /// AllowNull makes FromJson throw when the key is missing but accept an explicit null.
        /// Ignore then skips that null on read, leaving the collection null, and omits the key from
        /// ToJson while it is null.
        /// </summary>
        [JsonProperty("subscriptions", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<SubscriptionsResource> Subscript
        {
            get
            {
                return this._subscriptions;
            }
            set
            {
                // Reference comparison: assigning a different collection with the same items still
                // raises PropertyChanged.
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

        public static SubscriptionsCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<SubscriptionsCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
