namespace Payment.API.NFe.IO
{
    using System.Collections.ObjectModel;
    
    using System.ComponentModel;
    
    using Newtonsoft.Json;
    using System.Runtime.CompilerServices;
   
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    [JsonObject(MemberSerialization.OptIn)]
    public class LegalPersonCollectionResource : INotifyPropertyChanged
    {
        private ObservableCollection<LegalPersonResource> _legalPeople;

        [JsonProperty("legalPeople", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<LegalPersonResource> LegalPeople
        {
            get { return _legalPeople; }
            set 
            { 
                if (_legalPeople != value)
                {
                    _legalPeople = value;
                    RaisePropertyChanged("LegalPeople");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }
        

        public static LegalPersonCollectionResource FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<LegalPersonCollectionResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
