/*
 * Holds the issues array from a gateway list reply under the "issues" key. PropertyChanged is
 * signalled only when another collection instance is assigned. Changes inside the collection come
 * through the ObservableCollection's CollectionChanged.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Issue
{
    /// <summary>
    /// List envelope for issues; the array arrives under the JSON key "issues".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class IssueCollectionResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Has no initializer, so Issue is null when the reply has no "issues" array, and callers
        /// must check it before iterating.
        /// </summary>
        private ObservableCollection<IssueResource> _issues { get; set; }

        /// <summary>
        /// The property is named Issue in the singular, and that is the name PropertyChanged
        /// reports.
        /// </summary>
        [JsonProperty("issues", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<IssueResource> Issue
        {
            get { return _issues; }
            set
            {
                if (_issues != value)
                {
                    _issues = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static IssueCollectionResource FromJson(string data) { return JsonConvert.DeserializeObject<IssueCollectionResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
