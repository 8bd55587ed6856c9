namespace Payment.API.NFe.IO
{
    using System.Collections.ObjectModel;
    
    using System.ComponentModel;
    
    using Newtonsoft.Json;
    using System.Runtime.CompilerServices;
   
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    [JsonObject(MemberSerialization.OptIn)]
    public class NaturalPersonCollectionResource : INotifyPropertyChanged
    {
        private ObservableCollection<NaturalPersonResource> _naturalPeople;

        [JsonProperty("naturalPeople", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<NaturalPersonResource> NaturalPeople
        {
            get { return _naturalPeople; }
            set 
            { 
                if (_naturalPeople != value)
                {
                    _naturalPeople = value;
                    RaisePropertyChanged("NaturalPeople");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }
        

        public static NaturalPersonCollectionResource FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<NaturalPersonCollectionResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
