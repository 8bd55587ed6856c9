/*
 * Unwraps a single bill item that arrives under "bill_item". The item is created in advance, so
 * BillItem is never null on a new instance. A missing or null key in the JSON keeps that empty
 * item.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.BillsItems
{
    /// <summary>
    /// Single bill-item envelope; the item sits under the JSON key "bill_item".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BillsItemsSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// The default item has non-nullable Id and Amount, so code reading it sees 0 for both, not
        /// null, when the input carried no item.
        /// </summary>
        private BillsItemsResource _bill_item { get; set; } = new BillsItemsResource();

        [JsonProperty("bill_item", NullValueHandling = NullValueHandling.Ignore)]
        public BillsItemsResource BillItem
        {
            get { return _bill_item; }
            set
            {
                if (_bill_item != value)
                {
                    _bill_item = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static BillsItemsSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<BillsItemsSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
