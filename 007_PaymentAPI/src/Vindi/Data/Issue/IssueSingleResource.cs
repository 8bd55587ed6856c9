/*
 * Wraps a single issue under the "issue" key so one-item gateway replies can be parsed with
 * FromJson and written back with ToJson. Subscribers are notified when the wrapped issue is
 * replaced.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Issue
{
    /// <summary>
    /// Single-issue envelope (JSON key "issue").
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class IssueSingleResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty issue, so Issue is non-null after parsing a reply whose "issue" is
        /// missing or null.
        /// </summary>
        private IssueResource _issue { get; set; } = new IssueResource();

        [JsonProperty("issue", NullValueHandling = NullValueHandling.Ignore)]
        public IssueResource Issue
        {
            get { return _issue; }
            set
            {
                if (_issue != value)
                {
                    // Only a different instance reaches this point, so reassigning the current one
                    // does nothing.
                    _issue = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static IssueSingleResource FromJson(string data) { return JsonConvert.DeserializeObject<IssueSingleResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
