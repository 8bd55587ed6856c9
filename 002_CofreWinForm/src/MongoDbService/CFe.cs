using System;
using System.Xml;
using System.Xml.Serialization;

namespace CofreWinForm.MongoDbService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class CFe {
        
        private string infCFeIDField;
        
        private string infNFeIDField;
        
        private EnumXmlType xmlTypeField;
        
        private string clientCnpjField;
        
        private string cnpjDestField;
        
        private string cnpjEmitField;
        
        private string companyNameDestField;
        
        private string companyNameEmitField;
        
        private string fantasyNameDestField;
        
        private string fantasyNameEmitField;
        
        private System.DateTime emissionDateField;
        
        private int dayEmissionField;
        
        private int monthEmissionField;
        
        private int yearEmissionField;
        
        private int numCFeField;
        
        private int numNFeField;
        
        private string serieSatField;
        
        private System.DateTime uploadDateField;
        
        private double valueField;
        
        private string codVerifyField;
        
        private string xmlKeyField;
        
        private int cStatusField;
        
        private string statusMotifField;
        
        private string[] eventsField;
        
        private EventXml[] listEventsField;
        
        private string[] tagsField;

        public string InfCFeID {
            get {
                return this.infCFeIDField;
            }
            set {
                this.infCFeIDField = value;
            }
        }
        
        public string InfNFeID {
            get {
                return this.infNFeIDField;
            }
            set {
                this.infNFeIDField = value;
            }
        }
        public EnumXmlType XmlType
        {
            get
            {
                return this.xmlTypeField;
            }
            set
            {
                this.xmlTypeField = value;
            }
        }
        public string ClientCnpj {
            get {
                return this.clientCnpjField;
            }
            set {
                this.clientCnpjField = value;
            }
        }
        
        public string CnpjDest {
            get {
                return this.cnpjDestField;
            }
            set {
                this.cnpjDestField = value;
            }
        }
        
        public string CnpjEmit {
            get {
                return this.cnpjEmitField;
            }
            set {
                this.cnpjEmitField = value;
            }
        }
        
        public string CompanyNameDest {
            get {
                return this.companyNameDestField;
            }
            set {
                this.companyNameDestField = value;
            }
        }
        
        public string CompanyNameEmit {
            get {
                return this.companyNameEmitField;
            }
            set {
                this.companyNameEmitField = value;
            }
        }
        
        public string FantasyNameDest {
            get {
                return this.fantasyNameDestField;
            }
            set {
                this.fantasyNameDestField = value;
            }
        }
        
        public string FantasyNameEmit {
            get {
                return this.fantasyNameEmitField;
            }
            set {
                this.fantasyNameEmitField = value;
            }
        }
        
        public System.DateTime EmissionDate {
            get {
                return this.emissionDateField;
            }
            set {
                this.emissionDateField = value;
            }
        }
        
        public int DayEmission {
            get {
                return this.dayEmissionField;
            }
            set {
                this.dayEmissionField = value;
            }
        }
        
        public int MonthEmission {
            get {
                return this.monthEmissionField;
            }
            set {
                this.monthEmissionField = value;
            }
        }
        
        public int YearEmission {
            get {
                return this.yearEmissionField;
            }
            set {
                this.yearEmissionField = value;
            }
        }
        
        public int NumCFe {
            get {
                return this.numCFeField;
            }
            set {
                this.numCFeField = value;
            }
        }
        
        public int NumNFe {
            get {
                return this.numNFeField;
            }
            set {
                this.numNFeField = value;
            }
        }
        
        public string SerieSat {
            get {
                return this.serieSatField;
            }
            set {
                this.serieSatField = value;
            }
        }
        
        public System.DateTime UploadDate {
            get {
                return this.uploadDateField;
            }
            set {
                this.uploadDateField = value;
            }
        }
        
        public double Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public string CodVerify {
            get {
                return this.codVerifyField;
            }
            set {
                this.codVerifyField = value;
            }
        }
        
        public string XmlKey {
            get {
                return this.xmlKeyField;
            }
            set {
                this.xmlKeyField = value;
            }
        }
        
        public int CStatus {
            get {
                return this.cStatusField;
            }
            set {
                this.cStatusField = value;
            }
        }
        
        public string StatusMotif {
            get {
                return this.statusMotifField;
            }
            set {
                this.statusMotifField = value;
            }
        }
        
        public string[] Events {
            get {
                return this.eventsField;
            }
            set {
                this.eventsField = value;
            }
        }
        
        public EventXml[] ListEvents {
            get {
                return this.listEventsField;
            }
            set {
                this.listEventsField = value;
            }
        }
        
        public string[] Tags {
            get {
                return this.tagsField;
            }
            set {
                this.tagsField = value;
            }
        }
    }
}
