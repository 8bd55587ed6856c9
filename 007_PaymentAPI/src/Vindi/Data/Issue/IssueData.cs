/*
 * Carries the pair of amounts attached to an issue. Both are kept as the strings received, so any
 * arithmetic needs the caller to parse them first.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Issue
{
    /// <summary>
    /// Amounts of an issue, as the text the gateway sends.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class IssueData : INotifyPropertyChanged
    {
        /// <summary>
        /// Both amounts stay as text, so the setter's != compares them as strings: "10.0" and
        /// "10.00" count as different and raise an event.
        /// </summary>
        private string _expected_amount { get; set; }
        private string _transaction_amount { get; set; }

        [JsonProperty("expected_amount")]
        public string ExpectedAmount
        {
            get { return _expected_amount; }
            set
            {
                if (_expected_amount != value)
                {
                    _expected_amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("transaction_amount")]
        public string TransactionAmount
        {
            get { return _transaction_amount; }
            set
            {
                if (_transaction_amount != value)
                {
                    _transaction_amount = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        /// <summary>
        /// Parses a bare amounts object, not the issue that contains it. IssueResource reads the
        /// same shape from its "data" key.
        /// </summary>
        public static IssueData FromJson(string data) { return JsonConvert.DeserializeObject<IssueData>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
