/*
 * Carries a begin and end moment for selecting invoices by period, each optional and omitted from
 * JSON while null. Setters raise PropertyChanged only when the stored moment actually changes.
 */
namespace Payment.API.NFe.IO
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;

    /// <summary>
    /// Período (início e fim) das notas a buscar na prefeitura.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DateRange : INotifyPropertyChanged
    {
        /// <summary>
        /// Nothing here checks that Begin is not after End. A range of 5 May to 1 May passes
        /// through unchanged.
        /// </summary>
        private DateTime? _begin;
        private DateTime? _end;

        [JsonProperty("begin", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Begin
        {
            get { return _begin; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so assigning the same instant
                // with only a different Kind is treated as no change and keeps the old value.
                if (_begin != value)
                {
                    _begin = value;
                    RaisePropertyChanged("Begin");
                }
            }
        }

        [JsonProperty("end", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? End
        {
            get { return _end; }
            set
            {
                if (_end != value)
                {
                    _end = value;
                    RaisePropertyChanged("End");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            // Json.NET's defaults write ISO 8601 text whose suffix follows each value's Kind: Utc
            // gives "Z", Local gives an offset, and Unspecified gives none.
            return JsonConvert.SerializeObject(this);
        }

        public static DateRange FromJson(string data)
        {
            return JsonConvert.DeserializeObject<DateRange>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
