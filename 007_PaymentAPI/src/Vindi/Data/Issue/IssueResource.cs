/*
 * Describes one issue raised by the gateway: its identity, type, status, timestamps, the amount
 * details under "data" and the customer concerned. Because of opt-in mode, only properties marked
 * JsonProperty are read or written. Each setter raises PropertyChanged under its own name only
 * when the stored value actually differs.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Customers;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Issue
{
    /// <summary>
    /// A payment issue (an overpaid or underpaid charge) to be settled with the customer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class IssueResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        /// <summary>
        /// Type and status are free text as sent, and nothing here restricts them to a fixed set of
        /// values.
        /// </summary>
        private string _issue_type { get; set; }
        private string _status { get; set; }
        private string _created_at { get; set; }
        /// <summary>
        /// Both timestamps stay as raw text and are never parsed or compared as dates in this
        /// class.
        /// </summary>
        private string _updated_at { get; set; }
        /// <summary>
        /// The private field is _data but the public property is DataNode. PropertyChanged
        /// therefore reports "DataNode", while the JSON key stays "data".
        /// </summary>
        private IssueData _data { get; set; }
        /// <summary>
        /// Left null when the reply omits the customer object.
        /// </summary>
        private ClientResource _customer { get; set; }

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

        [JsonProperty("issue_type")]
        public string IssueType
        {
            get { return _issue_type; }
            set
            {
                if (_issue_type != value)
                {
                    _issue_type = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get { return _created_at; }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("updated_at")]
        public string UpdatedAt
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at != value)
                {
                    _updated_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Replacing DataNode with a fresh IssueData raises an event even if both hold the same
        /// amounts, because the check compares references.
        /// </summary>
        [JsonProperty("data")]
        public IssueData DataNode
        {
            get { return _data; }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("customer")]
        public ClientResource Customer
        {
            get { return _customer; }
            set
            {
                if (_customer != value)
                {
                    _customer = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Parses a bare issue object. Given the wrapped {"issue": ...} form instead, the unknown
        /// "issue" key is ignored, Id stays 0 and the other fields stay null.
        /// </summary>
        public static IssueResource FromJson(string data) { return JsonConvert.DeserializeObject<IssueResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
