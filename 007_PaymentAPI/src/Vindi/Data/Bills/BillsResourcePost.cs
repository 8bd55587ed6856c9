/*
 * Builds the bill request body. All six members are nullable, so each can be left out of the body.
 * ToJson produces the body and FromJson reads one back. Setters raise PropertyChanged through
 * CallerMemberName, and only when the value differs from the stored one.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Product;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using static Payment.API.Vindi.Services.SystemPaymentVindi;

namespace Payment.API.Vindi.Data.Bills
{
    /// <summary>
    /// Body of a bill create or edit. Members left null are not sent, so an edit that only sets
    /// Metadata changes only the metadata.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BillsResourcePost : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable so a body can omit the customer. A plain int is never null, so it would always
        /// be written, sending "customer_id": 0 when unset.
        /// </summary>
        private int? _customer_id { get; set; }
        private string _code { get; set; }
        private string _payment_method_code { get; set; }
        /// <summary>
        /// Sent as text exactly as assigned; no date format is checked or applied here.
        /// </summary>
        private string _due_at { get; set; }
        /// <summary>
        /// An empty list is not null, so it is still written as "bill_items": []; only a null list
        /// is left out.
        /// </summary>
        private List<ProductResourcePost> _bill_items { get; set; }
        private Metadata _metadata { get; set; }

        [JsonProperty("customer_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? CustomerId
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

        [JsonProperty("code", NullValueHandling = NullValueHandling.Ignore)]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("payment_method_code", NullValueHandling = NullValueHandling.Ignore)]
        public string PaymentMethodCode
        {
            get { return _payment_method_code; }
            set
            {
                if (_payment_method_code != value)
                {
                    _payment_method_code = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("due_at", NullValueHandling = NullValueHandling.Ignore)]
        public string DueAt
        {
            get { return _due_at; }
            set
            {
                if (_due_at != value)
                {
                    _due_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("bill_items", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductResourcePost> BillItems
        {
            get { return _bill_items; }
            set
            {
                // List comparison is by reference, so Add or Remove on the current list raises
                // nothing.
                if (_bill_items != value)
                {
                    _bill_items = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("metadata", NullValueHandling = NullValueHandling.Ignore)]
        public Metadata Metadata
        {
            get { return _metadata; }
            set
            {
                if (_metadata != value)
                {
                    _metadata = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With only Code set to "A1", this returns {"code":"A1"}; the five null members are
        /// omitted.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static BillsResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<BillsResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
