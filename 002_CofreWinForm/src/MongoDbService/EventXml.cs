namespace CofreWinForm.MongoDbService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class EventXml {
        
        private string infEventIDField;
        
        private System.DateTime eventDateField;
        
        private string eventTypeField;
        
        private string seqEventField;
        
        private string descEventField;
        
        private string xmlKeyRefField;
        
        public string InfEventID {
            get {
                return this.infEventIDField;
            }
            set {
                this.infEventIDField = value;
            }
        }
        
        public System.DateTime EventDate {
            get {
                return this.eventDateField;
            }
            set {
                this.eventDateField = value;
            }
        }
        
        public string EventType {
            get {
                return this.eventTypeField;
            }
            set {
                this.eventTypeField = value;
            }
        }
        
        public string SeqEvent {
            get {
                return this.seqEventField;
            }
            set {
                this.seqEventField = value;
            }
        }
        
        public string DescEvent {
            get {
                return this.descEventField;
            }
            set {
                this.descEventField = value;
            }
        }
        
        public string XmlKeyRef {
            get {
                return this.xmlKeyRefField;
            }
            set {
                this.xmlKeyRefField = value;
            }
        }
    }
}
