namespace Logic.Payment.NFSe
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.abrasf.org.br/ABRAS" +
        "F/arquivos/nfse.xsd")]
    public partial class tcInfRps
    {
        
        /// <remarks/>
        public tcIdentificacaoRps IdentificacaoRps;
        
        /// <remarks/>
        public System.DateTime DataEmissao;
        
        /// <remarks/>
        public sbyte NaturezaOperacao;

        /// <remarks/>
        public sbyte RegimeEspecialTributacao;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RegimeEspecialTributacaoSpecified;
        
        /// <remarks/>
        public sbyte OptanteSimplesNacional;
        
        /// <remarks/>
        public sbyte IncentivadorCultural;
        
        /// <remarks/>
        public sbyte Status;
        
        /// <remarks/>
        public tcIdentificacaoRps RpsSubstituido;
        
        /// <remarks/>
        public tcDadosServico Servico;
        
        /// <remarks/>
        public tcIdentificacaoPrestador Prestador;
        
        /// <remarks/>
        public tcDadosTomador Tomador;
        
        /// <remarks/>
        public tcIdentificacaoIntermediarioServico IntermediarioServico;
        
        /// <remarks/>
        public tcDadosConstrucaoCivil ConstrucaoCivil;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id;
    }
}
