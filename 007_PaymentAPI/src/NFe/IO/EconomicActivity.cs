/*
 * Describes one economic activity: a type, an integer code and a text description, serialized with
 * Json.NET. The type travels as enum text through StringEnumConverter and the code as a JSON
 * number. Setters raise PropertyChanged only on an actual change.
 */
namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Payment.API.NFe.IO.Enum;

    /// <summary>
    /// Atividade econômica (CNAE) de uma pessoa jurídica.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class EconomicActivity : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable, so an activity with no type is omitted from the JSON rather than written as
        /// the enum's zero member.
        /// </summary>
        private EnumEconomicActivityType? _type;
        /// <summary>
        /// Held as int?, so a code sent as a JSON string with leading zeros reaches here without
        /// them, and values above 2,147,483,647 fail deserialization.
        /// </summary>
        private int? _code;
        private string _description;

        /// <summary>
        /// Text that matches no member of EnumEconomicActivityType makes FromJson throw. Values
        /// written by ToJson read back unchanged.
        /// </summary>
        [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EnumEconomicActivityType? Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        [JsonProperty("code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged("Code");
                }
            }
        }

        [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static EconomicActivity FromJson(string data)
        {
            // Missing keys leave the matching property null, and unknown keys are skipped.
            return JsonConvert.DeserializeObject<EconomicActivity>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
