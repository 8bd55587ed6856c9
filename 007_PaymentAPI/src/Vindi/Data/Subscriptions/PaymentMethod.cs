/*
 * Holds one payment method as Json.NET reads and writes it: five values, each kept in a private
 * backing property and exposed through a public property tagged with its JSON key. Every public
 * setter stores a new value only when it differs from the current one, then calls
 * RaisePropertyChanged. Listeners therefore hear only of real changes. ToJson and FromJson convert
 * the object with default Json.NET settings.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Subscriptions
{
    /// <summary>
    /// OptIn means only members carrying JsonProperty are read or written. The private backing
    /// properties below carry none, so each value crosses JSON once, under its public property's
    /// key.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentMethod : INotifyPropertyChanged
    {
        #region Private Property
        /// <summary>
        /// Id is a plain int, so an absent "id" key leaves it at 0 after FromJson, and ToJson
        /// always writes a number for it.
        /// </summary>
        private int _id { get; set; }
        private string _public_name { get; set; }
        private string _name { get; set; }
        private string _code { get; set; }
        private string _type { get; set; }
        #endregion

        #region Public Property
        [JsonProperty("id")]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Comparing first makes a repeated assignment silent: setting Id to 5 twice raises
                // PropertyChanged once, with the name "Id".
                if (this._id != value)
                {
                    this._id = value;
                    this.RaisePropertyChanged();
                }
            }
        }
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Strings compare by content here, so an equal but separate string is not a
                // change, and null to null is not one either.
                if (this._name != value)
                {
                    this._name = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("code")]
        public string Code 
        {
            get
            {
                return this._code;
            }
            set
            {
                if (this._code != value)
                {
                    this._code = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("public_name")]
        public string PublicName
        {
            get
            {
                return this._public_name;
            }
            set
            {
                if (this._public_name != value)
                {
                    this._public_name = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return this._type;
            }
            set
            {
                if (this._type != value)
                {
                    this._type = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region Interface

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Default settings write unset strings as JSON null instead of leaving the key out.
        /// </summary>
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static PaymentMethod FromJson(string data) { return JsonConvert.DeserializeObject<PaymentMethod>(data); }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name. The delegate is
        /// copied to a local first, so the null check and the call use the same handler list.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
