namespace CofreWinForm.MongoDbService {
    // Client of the vendor's listing web service ("MongoDB", the setting UrlMongoDbService), in the
    // form a web reference generates; CFe.cs and EventXml.cs hold the rest of the same reference.
    // The documents are the ones indexed at upload: the tree of years, months and CNPJs, the
    // documents of a month and the S3 keys of the XML to download.
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MongoDBSoap", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NFe[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CTe[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CFe[]))]
    public partial class MongoDB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public MongoDB() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["UrlMongoDbService"];
        }
        
        /// <summary>
        /// Years, months or CNPJs (attrName "AnoEmissao", "MesEmissao", "CNPJemit", "CNPJdest") of
        /// the documents under the given filters; nextMarker is set when more CNPJs follow.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ObjectList", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] ObjectList(string sessionGuid, string cnpjClient, string year, string month, string cnpjEmit, string cnpjDest, string cnpjSearch, string attrName, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml, bool enableTruncated, string marker, out string nextMarker) {
            object[] results = this.Invoke("ObjectList", new object[] {
                        sessionGuid,
                        cnpjClient,
                        year,
                        month,
                        cnpjEmit,
                        cnpjDest,
                        cnpjSearch,
                        attrName,
                        enumTypeXML,
                        typeXml,
                        enableTruncated,
                        marker});
            nextMarker = ((string)(results[1]));
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// One page of documents: an NFe[] (NF-e, NFC-e, NFS-e), CTe[] or CFe[] by typeXml.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/QueringDbAll", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public object QueringDbAll(string sessionGuid, string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, bool moreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml, string nextToken, bool isQuerySearch, string querySearch, out bool truncated, out string nextTokenReturn) {
            object[] results = this.Invoke("QueringDbAll", new object[] {
                        sessionGuid,
                        cnpjClient,
                        cnpjDest,
                        cnpjEmit,
                        month,
                        year,
                        moreResults,
                        xmlOrder,
                        typeXml,
                        nextToken,
                        isQuerySearch,
                        querySearch});
            truncated = ((bool)(results[1]));
            nextTokenReturn = ((string)(results[2]));
            return ((object)(results[0]));
        }
        
        /// <summary>
        /// "localPath|s3Key" of every document under the chosen year, month or CNPJ.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/MountingTheMongoDBPath", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] MountingTheMongoDBPath(string sessionGuid, string cnpjClient, string currentCNPJdest, string currentCNPJemit, string currentMonth, string currentYear, string currentSelectIndex, EnumXMLOrderTypes enumXMLorder, EnumXMLOrderTypes enumXMLDownloadOrder, EnumXmlType typeXml, bool saveNumNf, out bool truncatedXML) {
            object[] results = this.Invoke("MountingTheMongoDBPath", new object[] {
                        sessionGuid,
                        cnpjClient,
                        currentCNPJdest,
                        currentCNPJemit,
                        currentMonth,
                        currentYear,
                        currentSelectIndex,
                        enumXMLorder,
                        enumXMLDownloadOrder,
                        typeXml,
                        saveNumNf});
            truncatedXML = ((bool)(results[1]));
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// S3 keys of the documents of a month between two days for one CNPJ role, a page at a time.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ListS3Path", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] ListS3Path(string sessionGuid, string cnpjClient, string cnpjEmitForeign, string cnpjTomLocal, string cnpjTomForeign, string cnpjEmitLocal, string month, string year, int dayFrom, int dayTo, EnumXmlType typeXml, bool downloadEvents, int skip, int take) {
            object[] results = this.Invoke("ListS3Path", new object[] {
                        sessionGuid,
                        cnpjClient,
                        cnpjEmitForeign,
                        cnpjTomLocal,
                        cnpjTomForeign,
                        cnpjEmitLocal,
                        month,
                        year,
                        dayFrom,
                        dayTo,
                        typeXml,
                        downloadEvents,
                        skip,
                        take});
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// S3 keys of the documents uploaded since the given moment (and of their events), a page at a time.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ListS3PathAutomaticV3", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] ListS3PathAutomaticV3(string sessionGuid, string cnpjClient, System.DateTime uploadedSince, EnumXmlType typeXml, bool downloadEvents, int skip, int take) {
            object[] results = this.Invoke("ListS3PathAutomaticV3", new object[] {
                        sessionGuid,
                        cnpjClient,
                        uploadedSince,
                        typeXml,
                        downloadEvents,
                        skip,
                        take});
            return ((string[])(results[0]));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumXmlType {
        
        NFe,
        
        CTe,
        
        NFSe,
        
        NFCe,
        
        CFe,
    }
    
    /// <summary>
    /// Every name of XmlLib.EnumXMLOrderTypes: the screens convert between the two by name.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumXMLOrderTypes {
        
        AllTheSame,
        
        NfeEmitNfeDest,
        
        NfeEmitNfeRem,
        
        NfeDestNfeEmit,
        
        NfeRemNfeEmit,
        
        CTeRemCTeEmit,
        
        CTeTomCTeEmit,
        
        CTeEmitCTeTom,
        
        CTeRemCTeTom,
        
        CNPJdest,
        
        CNPJdestEmissao,
        
        CNPJemit,
        
        CNPJemitEmissao,
        
        Key,
        
        YearEmitCNPJ,
        
        YearDestCNPJ,
        
        NFeEmitCNPJ,
        
        NFeDestCNPJ,
        
        ACKNOWLEDGED,
        
        AUTHORIZEDXMLS,
        
        CANCELEDXMLS,
        
        TAKENXMLS,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class NFe {
        
        private string xmlKeyField;
        
        private string cnpjEmitField;
        
        private string cnpjDestField;
        
        private string companyNameEmitField;
        
        private string companyNameDestField;
        
        private string fantasyNameEmitField;
        
        private string fantasyNameDestField;
        
        private System.DateTime emissionDateField;
        
        private System.DateTime uploadDateField;
        
        private int numNFeField;
        
        private double valueField;
        
        public string XmlKey {
            get {
                return this.xmlKeyField;
            }
            set {
                this.xmlKeyField = value;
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
        
        public string CnpjDest {
            get {
                return this.cnpjDestField;
            }
            set {
                this.cnpjDestField = value;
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
        
        public string CompanyNameDest {
            get {
                return this.companyNameDestField;
            }
            set {
                this.companyNameDestField = value;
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
        
        public string FantasyNameDest {
            get {
                return this.fantasyNameDestField;
            }
            set {
                this.fantasyNameDestField = value;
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
        
        public System.DateTime UploadDate {
            get {
                return this.uploadDateField;
            }
            set {
                this.uploadDateField = value;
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
        
        public double Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class CTe {
        
        private string infCTeIDField;
        
        private string cnpjEmitField;
        
        private string cnpjDestField;
        
        private System.DateTime emissionDateField;
        
        private System.DateTime uploadDateField;
        
        public string InfCTeID {
            get {
                return this.infCTeIDField;
            }
            set {
                this.infCTeIDField = value;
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
        
        public string CnpjDest {
            get {
                return this.cnpjDestField;
            }
            set {
                this.cnpjDestField = value;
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
        
        public System.DateTime UploadDate {
            get {
                return this.uploadDateField;
            }
            set {
                this.uploadDateField = value;
            }
        }
    }
}
