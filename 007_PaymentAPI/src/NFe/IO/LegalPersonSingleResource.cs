namespace Payment.API.NFe.IO
{
    using System.ComponentModel;
    
    using Newtonsoft.Json;
    using System.Runtime.CompilerServices;
   
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "6.3.6185.19861")]
    [JsonObject(MemberSerialization.OptIn)]
    public class LegalPersonSingleResource : INotifyPropertyChanged
    {
        [JsonProperty("legalPeople", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public LegalPersonResource LegalPeople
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
        

        public static LegalPersonSingleResource FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<LegalPersonSingleResource>(data);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private LegalPersonResource _legalPeople = new LegalPersonResource();
    }
}
