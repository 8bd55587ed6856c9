/*
 * Models the gateway entry of a transaction as a numeric id and a connector string, each
 * serialized under its JSON key and each raising a change notification when set to a different
 * value. Id is a plain int, so a payload without "id" leaves it at 0, and a missing connector
 * leaves it null. ToJson writes both keys in either case.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Transactions
{
    /// <summary>
    /// Payment gateway that handled a transaction.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Gateway : INotifyPropertyChanged
    {
        private int _id { get; set; }
        private string _connector { get; set; }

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

        [JsonProperty("connector")]
        public string Connector
        {
            get { return _connector; }
            set
            {
                // String != compares contents, so assigning an equal string built elsewhere raises
                // no event.
                if (_connector != value)
                {
                    _connector = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static Gateway FromJson(string data) { return JsonConvert.DeserializeObject<Gateway>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
