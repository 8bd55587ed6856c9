/*
 * Carries the id of a stored payment profile in a subscription request body and raises a change
 * notification when the id changes. The id is nullable and has no null handling set, so an unset
 * profile serializes as {"id":null}, while Id = 7 gives {"id":7}.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    /// Stored payment profile a subscription is charged to, given by its id.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentProfilePost : INotifyPropertyChanged
    {
        private int? _id { get; set; }

        [JsonProperty("id")]
        public int? Id
        {
            get { return _id; }
            set
            {
                // The lifted != treats two nulls as equal and null against any number as
                // different, so setting null twice notifies only once.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PaymentProfilePost FromJson(string data) { return JsonConvert.DeserializeObject<PaymentProfilePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
