/*
 * Carries the company-specific fields of a payment setting: one JSON value, codigo_transmissao,
 * with change notification and its own ToJson and FromJson. Settings holds an instance under
 * payment_company_fields, so it is usually filled as part of reading a whole payment method.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Payment.API.Vindi.Data.Payment
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PaymentCompanyFields : INotifyPropertyChanged
    {
        private string _codigo_transmissao { get; set; }
        /// <summary>
        /// The JSON key and the C# name differ: the codigo_transmissao value is reached in code as
        /// UpdatedAt. The string != compares contents, so assigning an equal string raises nothing.
        /// </summary>
        [JsonProperty("codigo_transmissao")]
        public string UpdatedAt
        {
            get
            {
                return _codigo_transmissao;
            }
            set
            {
                if (_codigo_transmissao != value)
                {
                    _codigo_transmissao = value;
                    RaisePropertyChanged();
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A JSON null literal returns null, and malformed text throws a Json.NET exception.
        /// </summary>
        public static PaymentCompanyFields FromJson(string data)
        {
            return JsonConvert.DeserializeObject<PaymentCompanyFields>(data);
        }
        #endregion Methods

        #region INotifyPropertyChanged members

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
