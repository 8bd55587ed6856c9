/*
 * Builds the body for editing a charge and sends only the fields that are set. Both members are
 * nullable and dropped when null, so a caller can change the installments without touching the due
 * date, or the reverse.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Charges
{
    /// <summary>
    /// Body of a charge edit: the new due date and the installments.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChargesResourcePost : INotifyPropertyChanged
    {
        private string _due_at { get; set; }
        private int? _installments { get; set; }

        [JsonProperty("due_at", NullValueHandling = NullValueHandling.Ignore)]
        public string DueAt
        {
            get { return _due_at; }
            set
            {
                // The due date is passed through as assigned; no date format is checked.
                if (_due_at != value)
                {
                    _due_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// With DueAt null and Installments 3, ToJson returns {"installments":3}. Setting
        /// Installments to 0 is not null, so it is sent as "installments":0.
        /// </summary>
        [JsonProperty("installments", NullValueHandling = NullValueHandling.Ignore)]
        public int? Installments
        {
            get { return _installments; }
            set
            {
                if (_installments != value)
                {
                    _installments = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ChargesResourcePost FromJson(string data) { return JsonConvert.DeserializeObject<ChargesResourcePost>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
