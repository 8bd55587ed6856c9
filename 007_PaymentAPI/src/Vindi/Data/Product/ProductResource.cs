/*
 * Maps a product's id, name, code and status between JSON and C# with Json.NET. This is the same
 * shape that is nested inside ProdItemsResource and ProductSingleResource. Setters raise
 * PropertyChanged only when the new value differs, and only the tagged properties are serialized.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Product
{
    /// <summary>
    /// A product that plans and subscriptions bill.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductResource : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing state held as private auto-properties; the opt-in mode keeps them out of JSON.
        /// </summary>
        private int _id { get; set; }
        private string _name { get; set; }
        private string _code { get; set; }
        private string _status { get; set; }

        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set
            {
                // Id defaults to 0 and is written even then, so a product built in code without an
                // id serializes with "id": 0.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("code")]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Status is a free string. Null is written as "status": null because no Ignore setting
        /// applies here.
        /// </summary>
        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static ProductResource FromJson(string data) { return JsonConvert.DeserializeObject<ProductResource>(data); }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler list is read once into a local, so the null check and the call see the
            // same delegate.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
