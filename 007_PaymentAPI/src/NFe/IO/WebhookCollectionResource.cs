namespace Payment.API.NFe.IO
{
    using System = global::System;

    /// <summary>
    ///     Representação da coleção dos Webhooks do NFe.io
    ///     <br />
    ///     Essa definição é utilizada para exportar e importar as propriedades e estruturas
    ///     dos dados do fornecedor de notas fiscais de serviços eletrônicos, objetivando eficiência
    ///     e robustez da aplicação.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class WebhookCollectionResource : System.ComponentModel.INotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<WebhookResource> _hooks;

        /// <summary>
        ///     Coleção de Receiver
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hooks", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<WebhookResource> Hooks
        {
            get
            {
                return _hooks;
            }
            
            set
            {
                if (_hooks != value)
                {
                    _hooks = value;
                    RaisePropertyChanged("Hooks");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static WebhookCollectionResource FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<WebhookCollectionResource>(data);
        }

        protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
