/*
 * Holds the service taker's data for issuing a service invoice as a Json.NET-mapped object that
 * reports its own changes. Each setter stores a value only when it differs from the current one,
 * then calls RaisePropertyChanged with the property's name, so listeners get one event per real
 * change. ToJson and FromJson round-trip the object with Json.NET's default settings. Only members
 * marked with JsonProperty are written, and null ones are left out.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Tomador do serviço na emissão de uma nota fiscal de serviço.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Borrower : INotifyPropertyChanged
    {
        private string _name;
        /// <summary>
        /// Held as a number, so the JSON value is numeric and leading zeros of a tax number string
        /// are not kept. A double holds whole numbers exactly up to 2^53, which is more than 14
        /// digits.
        /// </summary>
        private double? _federalTaxNumber;
        private string _municipalTaxNumber;
        private string _email;
        /// <summary>
        /// Starts as an empty Address, so the getter is non-null unless null is assigned. When the
        /// JSON has no address key, this default instance stays.
        /// </summary>
        private Address _address = new Address();

        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name
        {
            get { return _name; }
            set
            {
                // string's != compares contents, so assigning an equal string raises no event.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        [JsonProperty("federalTaxNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? FederalTaxNumber
        {
            get { return _federalTaxNumber; }
            set
            {
                // The comparison is lifted over nulls: going from null to 5 counts as a change,
                // while null to null does not.
                if (_federalTaxNumber != value)
                {
                    _federalTaxNumber = value;
                    RaisePropertyChanged("FederalTaxNumber");
                }
            }
        }

        [JsonProperty("municipalTaxNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MunicipalTaxNumber
        {
            get { return _municipalTaxNumber; }
            set
            {
                if (_municipalTaxNumber != value)
                {
                    _municipalTaxNumber = value;
                    RaisePropertyChanged("MunicipalTaxNumber");
                }
            }
        }

        [JsonProperty("email", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        [JsonProperty("address", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Address Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged("Address");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The opt-in attribute keeps the PropertyChanged event and these methods out of the
        /// output.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Malformed JSON throws. Unknown keys are skipped, and missing keys leave the field
        /// defaults in place, including the pre-built Address.
        /// </summary>
        public static Borrower FromJson(string data)
        {
            return JsonConvert.DeserializeObject<Borrower>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot make the invocation hit null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
