/*
 * Holds one usage record as JSON data: an id, an integer quantity, a description and a creation
 * time, linked to a nested product item and a nested bill. Each property keeps its value in a
 * private backing property and raises PropertyChanged only when an assignment changes it. ToJson
 * and FromJson convert the record, including its nested objects, with Json.NET.
 */
using Newtonsoft.Json;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.ProductItems;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Payment.API.Vindi.Data.Usages
{
    /// <summary>
    /// OptIn means only the six JsonProperty members are read or written; the backing properties
    /// and the event are skipped.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UsagesResource : INotifyPropertyChanged
    {
        private int _id { get; set; }
        /// <summary>
        /// Quantity is a plain int, so a missing key leaves it at 0. A JSON null cannot be stored
        /// in it, and Json.NET reports an error when deserializing one.
        /// </summary>
        private int _quantity { get; set; }
        private string _description { get; set; }
        private string _created_at { get; set; }
        private ProdItemsResource _product_item { get; set; }
        private BillsResource _bill { get; set; }

        /// <summary>
        /// Required.Default lets "id" be absent, leaving 0; [Required] is only checked by
        /// DataAnnotations validators.
        /// </summary>
        [JsonProperty("id", Required = Required.Default)]
        [Required]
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

        [JsonProperty("quantity")]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                // The event fires only on change: Quantity 3 to 3 raises nothing, 3 to 4 raises
                // "Quantity" once.
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("description")]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("created_at")]
        public string CreatedAt
        {
            get { return _created_at; }
            set
            {
                if (_created_at != value)
                {
                    _created_at = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The nested product item and bill stay null when their keys are missing or null.
        /// Assigning a different instance raises the event even if its contents are equal, unless
        /// that type defines its own != operator.
        /// </summary>
        [JsonProperty("product_item")]
        public ProdItemsResource ProductItem
        {
            get { return _product_item; }
            set
            {
                if (_product_item != value)
                {
                    _product_item = value;
                    RaisePropertyChanged();
                }
            }
        }

        [JsonProperty("bill")]
        public BillsResource Bill
        {
            get { return _bill; }
            set
            {
                if (_bill != value)
                {
                    _bill = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        ///     Ocorre quando uma propriedade deste recurso é alterada
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Converte este recurso para uma representação em Json
        /// </summary>
        public string ToJson()
        {
            // Nested objects are written too, and null ones appear as JSON null because no
            // NullValueHandling is set.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        ///     Obtém a instância de um recurso com base em um JSON
        /// </summary>
        /// <param name="data">JSON</param>
        public static UsagesResource FromJson(string data)
        {
            // Json.NET sets every property through its setter before any handler can subscribe, so
            // deserializing notifies no one. A JSON literal null returns null.
            return JsonConvert.DeserializeObject<UsagesResource>(data);
        }

        /// <summary>
        ///     Chama o delegate de evento para indicar que
        ///     a propriedade indicada foi alterada
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps the null check and the call on the same delegate.
            // CallerMemberName supplies names such as "Bill".
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
