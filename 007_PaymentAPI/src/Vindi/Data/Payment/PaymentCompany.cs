/*
 * Holds one payment company as an id, a name and a code, read from or written to JSON, and raises
 * PropertyChanged when a wrapped value actually changes. Under OptIn only the three attributed
 * properties are serialized. The public backing properties id, _name and _code carry no attribute,
 * so they are left out of JSON.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Payment.API.Vindi.Data.Payment
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentCompany : INotifyPropertyChanged
    {
        /// <summary>
        /// Writing id directly changes Id without raising PropertyChanged. The same holds for _name
        /// and _code.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// A missing key leaves Id at 0. A JSON null cannot be stored in an int, so Json.NET fails
        /// the whole deserialization.
        /// </summary>
        [JsonProperty("id", Required = Required.Default)]
        [Required]
        public int Id
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string _name { get; set; }
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string _code { get; set; }
        [JsonProperty("code")]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged();
                }
            }
        }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the event into a local first, so a concurrent unsubscribe cannot turn it null
        /// between the check and the call.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
