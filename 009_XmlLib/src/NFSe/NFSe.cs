/*
 * Turns municipal NFS-e service-note XML into NFSe records mapped to MongoDB documents. List
 * readers such as GetXmlPaulistaNfse, ReadAbrasfV1 and GetXmlGinfesNfse load a response and select
 * each note with an XPath tied to one namespace layout. They then fill number, verification code,
 * date, value, provider and taker through the recursive lookups BuscaXml and BuscaXmlTagValue. The
 * static GetNFSe tests raw text against an ordered series of IsNFSe* markers and hands it to the
 * first matching GetSingleXml* reader. ValidateReturn* methods put a response's error list into
 * status as text. Most readers rewrap the note through ReturnXmlAddCabecalho and build InfNFeID
 * from code, number and a document.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace XmlLib.NFSe
{
    /// <summary>
    /// This class has the properties of NFe and the functions of XML reading, with this class is possible to read multiples NFe xmls
    /// </summary>    
    public class NFSe : IXmlMongoDB
    {
        /// <summary>
        /// Collection of properties of NFSe object
        /// </summary>
        
        public string ClientCnpj { get; set; }

        /// <summary>
        /// BsonId makes InfNFeID the MongoDB document id. Readers build it by joining verification
        /// code, note number and a document number, so two notes with the same three parts map to
        /// the same stored document.
        /// </summary>
        [BsonId]
        public string InfNFeID { get; set; }

        /// <summary>
        /// The GetSingleXml* readers set this equal to InfNFeID. The list readers leave it unset.
        /// </summary>
        public string XmlKey { get; set; }

        /// <summary>
        /// YearEmission, MonthEmission and DayEmission are copied from EmissionDate right after it
        /// is parsed, so in every reader below they agree with it.
        /// </summary>
        public int YearEmission { get; set; }

        public int MonthEmission { get; set; }

        public int DayEmission { get; set; }

        /// <summary>
        /// DateTimeNfse parses this with the current culture. A missing date tag gives an empty
        /// string, which makes the parse throw and stops the reader.
        /// </summary>
        public DateTime EmissionDate { get; set; }

        public DateTime UploadDate { get; set; }

        /// <summary>
        /// Provider document: the CNPJ text when present, otherwise the CPF text. A reader that
        /// finds neither either skips the note or leaves this empty, depending on the method.
        /// </summary>
        public string CnpjEmit { get; set; }

        /// <summary>
        /// Taker document. Readers write fourteen zeros when the taker block is absent, and some
        /// also do so when the block has neither CNPJ nor CPF.
        /// </summary>
        public string CnpjDest { get; set; }

        /// <summary>
        /// Readers put the same RazaoSocial text into FantasyNameEmit and CompanyNameEmit; no
        /// separate trade name is read. The Dest pair is filled the same way.
        /// </summary>
        public string FantasyNameEmit { get; set; }

        public string FantasyNameDest { get; set; }

        public string CompanyNameEmit { get; set; }

        public string CompanyNameDest { get; set; }

        /// <summary>
        /// Note number. Some readers pass the text through ConvertNumberNFSe, which cuts long
        /// values; others call Convert.ToInt32 directly, so empty or non-numeric text throws there.
        /// </summary>
        public int NumNFe { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// Every reader in this class sets EnumXmlType.NFSe.
        /// </summary>
        public EnumXmlType XmlType { get; set; }

        public string UserAlter { get; set; }

        public string ObsSolvobex { get; set; }

        public string StatusSolvobex { get; set; }

        /// <summary>
        /// Verification code. Most readers strip '-'. GetXmlGovDigitalNfse also strips '.',
        /// GetXmlAbaco strips only '.', and GetXmlElotechNfse and GetXmlMemoryNfse keep the code as
        /// read.
        /// </summary>
        public string CodVerify { get; set; }

        public string[] Tags { get; set; }

        public int CStatus { get; set; }

        public string StatusMotif { get; set; }

        // ATTRIBUTES

        [XmlIgnore, BsonIgnore]
        public int NumCFe { get; set; }

        /// <summary>
        /// Like NumCFe above, this property and the others down to CnpjRem carry XmlIgnore and
        /// BsonIgnore, so XML serialization and the BSON mapping leave them out. Of these, the
        /// readers below set only Xml.
        /// </summary>
        [XmlIgnore, BsonIgnore]
        public string Status { get; set; }

        [XmlIgnore, BsonIgnore]
        public XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation EventType { get; set; }

        [XmlIgnore, BsonIgnore]
        public string[] Events { get; set; }

        [XmlIgnore, BsonIgnore]
        public string InfEventID { get; set; }

        [XmlIgnore, BsonIgnore]
        public string TypeEvent { get; set; }

        [XmlIgnore, BsonIgnore]
        public string SerieSat { get; set; }

        //CTE

        [XmlIgnore, BsonIgnore]
        public string InfCTeID { get; set; }

        // CFe

        [XmlIgnore, BsonIgnore]
        public string InfCFeID { get; set; }

        /// <summary>
        /// Holds the note XML the reader produced, usually rewrapped by ReturnXmlAddCabecalho,
        /// sometimes the input text or a node's OuterXml. BsonIgnore keeps it out of this class's
        /// BSON mapping.
        /// </summary>
        [XmlIgnore, BsonIgnore]
        public string Xml { get; set; }

        /// <summary>
        ///  The first number of the sequence
        /// </summary>               
        [XmlIgnore, BsonIgnore]
        public string NFIni { get; set; }

        /// <summary>
        /// The End number of the sequence
        /// </summary>        
        [XmlIgnore, BsonIgnore]
        public string NFFin { get; set; }

        /// <summary>
        /// The Protocol pass by SEFAZ to the web service
        /// </summary>      
        [XmlIgnore, BsonIgnore]
        public string Protocolo { get; set; }

        /// <summary>
        /// The Motif return by SEFAZ to the web service erros
        /// </summary>        
        [XmlIgnore, BsonIgnore]
        public string Motivo { get; set; }

        /// <summary>
        /// The UF code to the sequence       
        /// </summary>        
        [XmlIgnore, BsonIgnore]
        public int UF { get; set; }

        /// <summary>
        /// The CNPJ code to the receiver transport
        /// </summary>
        [XmlIgnore, BsonIgnore]
        public string CnpjTom { get; set; }

        /// <summary>
        /// The CNPJ code to the sender transport
        /// </summary>
        [XmlIgnore, BsonIgnore]
        public string CnpjRem { get; set; }

        /// <summary>
        /// Reads every NFe element in the text into its own NFSe. The input is wrapped in a
        /// synthetic rooting element, so text holding several top-level NFe elements still loads as
        /// one document. Returns an empty list when no NFe is found. status is set to empty and
        /// never changed.
        /// </summary>
        public List<IXmlMongoDB> GetXmlPaulistaNfse(string xml, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            // With XmlResolver set to null, LoadXml resolves no external DTD or entity. The same
            // setting is used on every document in this class.
            var doc = new XmlDocument { XmlResolver = null };
            // The wrapper gives a concatenation of note documents a single root, so LoadXml
            // accepts more than one top-level element.
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            // The path begins with '//', so it searches the whole document, not only below
            // DocumentElement. An unprefixed name matches only NFe elements that have no
            // namespace.
            foreach (XmlNode elem in doc.DocumentElement.SelectNodes("//NFe"))
            {
                var xmlLoad = new NFSe();

                // Convert.ToInt32 gets the raw text. A missing NumeroNFe yields an empty string,
                // which throws FormatException and loses the whole list, not just this note.
                xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(elem, "NumeroNFe"));
                // Dashes are removed before the code goes into InfNFeID: 'AB12-CD34' becomes
                // 'AB12CD34'.
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissaoNFe"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                // ConvertValueNfse turns ',' into '.', so '1500,50' becomes 1500.5 whatever the
                // thread culture.
                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                // BuscaXml searches the note subtree depth-first, so the first CPFCNPJPrestador in
                // document order is used.
                var cpfcnpjPrestador = BuscaXml(elem, "CPFCNPJPrestador");
                var cnpjPrestador = String.Empty;

                // When the provider block is absent, CnpjEmit stays empty and the provider names
                // stay null, but the note is still added.
                if (cpfcnpjPrestador != null)
                {
                    // CNPJ is preferred. CPF is read only when the block has no CNPJ element.
                    var cpfcnpj = BuscaXml(cpfcnpjPrestador, "CNPJ");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(cpfcnpjPrestador, "CPF");


                        // A provider block with neither CNPJ nor CPF drops the note through
                        // 'continue'. Nothing is written to status, so the caller only sees a
                        // shorter list.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    // The name is searched for as RazaoSocialPrestador anywhere in the note, not
                    // inside CPFCNPJPrestador.
                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(elem, "RazaoSocialPrestador");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                // Taker handling mirrors the provider, except that an absent block gives fourteen
                // zeros instead of an empty string.
                var cpfcnpjTomador = BuscaXml(elem, "CPFCNPJTomador");
                var cnpjTomador = String.Empty;

                if (cpfcnpjTomador != null)
                {
                    var cpfcnpj = BuscaXml(cpfcnpjTomador, "CNPJ");
                    if (cpfcnpj != null)
                        cnpjTomador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(cpfcnpjTomador, "CPF");

                        // As with the provider, a taker block with neither CNPJ nor CPF drops the
                        // whole note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjTomador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(elem, "RazaoSocialTomador");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTomador = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTomador;

                // Id example: code 'AB12CD34', number 15 and provider '12345678000190' give
                // 'AB12CD341512345678000190'. The number is appended in decimal without padding.
                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // InnerXml leaves out the NFe element itself, so ReturnXmlAddCabecalho adds an NFe
                // element back inside a RetornoConsulta envelope.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.Paulistana);

                nfeList.Add(xmlLoad);
            }

            return nfeList;
        }

        /// <summary>
        /// Returns the CompNfse nodes of a consultation response. The municipality name picks the
        /// namespace for the 'ConsultarNfseResposta' prefix. Each later AddNamespace call with the
        /// same prefix replaces the earlier mapping, so the last matching rule sets the URI the
        /// query uses.
        /// </summary>
        public XmlNodeList GetXmlAbrasfNfse(string xml, string municipioName)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            // Default mapping. It stays in place when municipioName matches none of the lists
            // below.
            ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");

            if (municipioName == "Belo Horizonte" || municipioName == "Porto Alegre")
            {
                ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/nfse.xsd");
            }

            // When the text contains the range-response name, the query below switches to this
            // separate prefix, and the municipality mappings no longer affect it.
            if (xml.Contains("ConsultarNfseFaixaResposta"))
            {
                ns.AddNamespace("ConsultarNfseFaixaResposta", "http://www.abrasf.org.br/nfse.xsd");
            }

            // Names are compared exactly, accents and case included, so a different spelling falls
            // back to the earlier mapping.
            if (municipioName == "Palmas" || municipioName == "Lucas do Rio Verde" || municipioName == "Uberaba" || municipioName == "Teresópolis"
                || municipioName == "Frutal" || municipioName == "Camanducaia" || municipioName == "Passos" || municipioName == "Nova Serrana")
            {
                ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/nfse");
            }


            if (municipioName == "Guarapuava" || municipioName == "Rolândia" || municipioName == "Ribeirão Claro" || municipioName == "Palmital"
               || municipioName == "Pato Bragado" || municipioName == "Montes Claros" || municipioName == "Céu Azul" || municipioName == "Bastos" || municipioName == "Saquarema" || municipioName == "Ribeirão Claro")
            {
                // With the prefix bound to an empty URI, the query is aimed at CompNfse elements
                // that carry no namespace.
                ns.AddNamespace("ConsultarNfseResposta", "");
            }

            // The same text test as above picks the prefix, so the prefix used here always has a
            // mapping.
            return doc.SelectNodes(xml.Contains("ConsultarNfseFaixaResposta") ? "//ConsultarNfseFaixaResposta:CompNfse" : "//ConsultarNfseResposta:CompNfse", ns);
        }

        /// <summary>
        /// Reads every CompNfse returned by GetXmlAbrasfNfse into its own NFSe. With servTomado
        /// true, only notes whose taker document text equals cnpj exactly are kept, punctuation
        /// included. status is set to empty and never changed.
        /// </summary>
        public List<IXmlMongoDB> ReadAbrasfV1(string xml, string municipioName, out string status, bool servTomado = false, string cnpj = "")
        {

            status = string.Empty;
            var nfeList = new List<IXmlMongoDB>();

            foreach (XmlNode elem in GetXmlAbrasfNfse(xml, municipioName))
            {
                var xmlLoad = new NFSe();

                // ConvertNumberNFSe shortens long values. A Numero longer than 11 characters loses
                // its first 4 or 5 characters before conversion.
                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, "Numero"));
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;
                
                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                // PrestadorServico is tried before Prestador, so a note holding both uses
                // PrestadorServico.
                var prestServ = BuscaXml(elem, "PrestadorServico") ?? BuscaXml(elem, "Prestador");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "Cpf");

                        // A provider block with no Cnpj and no Cpf skips the note without any
                        // status.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    // Unlike GetXmlPaulistaNfse, the name is searched only inside the provider
                    // block.
                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                // TomadorServico is tried before Tomador, with the same Cnpj-then-Cpf rule and the
                // same skip when both are missing.
                var tomServ = BuscaXml(elem, "TomadorServico") ?? BuscaXml(elem, "Tomador");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, "Cpf");

                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }
                    
                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                // Filter example: with servTomado true and cnpj '11222333000181', a note whose
                // taker Cnpj text is exactly that is kept. A note without a taker carries fourteen
                // zeros here and is dropped.
                if (servTomado && cnpj != cnpjTom)
                {
                    continue;
                }
                    
                

                xmlLoad.CnpjDest = cnpjTom;
              
                // No characters are cleaned from this id, so a formatted provider document keeps
                // its dots and slashes.
                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // municipioName picks the envelope: Belo Horizonte, Montes Claros and Goiânia (A3)
                // each get their own, and every other name gets the default.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, municipioName, EnumNFSeType.Abrasf);

                nfeList.Add(xmlLoad);
            }

            return nfeList;
        }

        /// <summary>
        /// Reads exactly one note, not a list: the first InfNfse in the fixed namespace, or else
        /// the first item element with no namespace. Provider and taker documents keep only digits,
        /// and the stored XML has its namespaces removed. When no step throws, the list holds one
        /// record.
        /// </summary>
        public List<IXmlMongoDB> GetXmlMemoryNfse(string xml, string municipioName, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("Nfse", "http://www.abrasf.org.br/nfse.xsd");
            // The 'notas' prefix bound to an empty URI serves the fallback query for item elements
            // without a namespace.
            ns.AddNamespace("notas", "");

            // If neither query matches, infNfse is null and the first BuscaXmlTagValue call below
            // throws NullReferenceException.
            var infNfse = doc.SelectSingleNode("//Nfse:InfNfse", ns) ?? doc.SelectSingleNode("//notas:item", ns);

            // Unlike most readers, this code keeps its dashes, both in CodVerify and in the id.
            var cod = BuscaXmlTagValue(infNfse, "CodigoVerificacao");

            var xmlLoad = new NFSe();

            // '/' is removed before conversion: '12/345' becomes '12345' and then 12345.
            xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(infNfse, "Numero").Replace("/", ""));
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(infNfse, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            // 'R$' and every '.' are removed before ConvertValueNfse turns ',' into '.', so the
            // text must use ',' as the decimal mark. 'R$ 1.234,56' becomes ' 1234,56' and then
            // 1234.56.
            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(infNfse, "ValorServicos").Replace("R$", "").Replace(".", ""));

            var prestServ = BuscaXml(infNfse, "PrestadorServico") ?? BuscaXml(infNfse, "Prestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                // This reader looks for upper-case CNPJ and CPF tags. BuscaXml compares names
                // case-sensitively, so Cnpj or Cpf tags are not found here.
                var cpfcnpj = BuscaXml(prestServ, "CNPJ");

                if (cpfcnpj != null)
                {
                    cnpjPrestador = cpfcnpj.InnerText;
                    
                }
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "CPF");

                    // With neither tag present, the provider document stays empty and the note is
                    // still returned.
                    if (cpfcnpj !=null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            // Keeps digits only: '12.345.678/0001-90' becomes '12345678000190'.
            xmlLoad.CnpjEmit = EnsureNumericOnly(cnpjPrestador);

            var tomServ = BuscaXml(infNfse, "TomadorServico") ?? BuscaXml(infNfse, "Tomador");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                // The taker is read from a single CpfCnpj tag. When it is absent, fourteen zeros
                // are used.
                cnpjTom = BuscaXml(tomServ, "CpfCnpj")?.InnerText ?? "00000000000000";

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = EnsureNumericOnly(cnpjTom);

            // The id uses the digits-only CnpjEmit, so formatting in the source document does not
            // change it.
            xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + xmlLoad.CnpjEmit;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            // The note is wrapped in notas/item, parsed, and rebuilt by StripNs, which drops
            // namespaces and attributes, before ToString.
            xmlLoad.Xml = StripNs(XElement.Parse(ReturnXmlAddCabecalho(infNfse.InnerXml, municipioName, EnumNFSeType.Memory))).ToString();

            nfeList.Add(xmlLoad);

            return nfeList;
        }

        /// <summary>
        /// Reads the CompNfse nodes of a range response. Only 'Oliveira (A3)' and 'Ipatinga (A3)'
        /// bind the query prefix. For any other name the prefix is undeclared and SelectNodes
        /// throws an XPathException. Field rules match ReadAbrasfV1 without the taker filter.
        /// </summary>
        public List<IXmlMongoDB> GetXmlPortalFacilfNfse(string xml, string municipioName, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");

            // Each municipality binds the same prefix to its own URI. At most one of the two tests
            // can match.
            if (municipioName == "Oliveira (A3)")
                ns.AddNamespace("ConsultarNfseFaixaResposta", "http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd");

            if (municipioName == "Ipatinga (A3)")
                ns.AddNamespace("ConsultarNfseFaixaResposta", "http://nfe.ipatinga.mg.gov.br/nfseserv/schema/nfse_v01.xsd");

            foreach (XmlNode elem in doc.SelectNodes("//ConsultarNfseFaixaResposta:CompNfse", ns))
            {
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, "Numero"));
                // Dashes are stripped here, the same as in ReadAbrasfV1.
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                var prestServ = BuscaXml(elem, "PrestadorServico") ?? BuscaXml(elem, "Prestador");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "Cpf");


                        // A provider block without Cnpj or Cpf skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomServ = BuscaXml(elem, "TomadorServico") ?? BuscaXml(elem, "Tomador");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, "Cpf");

                        // A taker block without Cnpj or Cpf also skips the note. An absent taker
                        // block instead gets fourteen zeros.
                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // The PortalFacil case of ReturnXmlAddCabecalho does not read municipioName, so
                // every note gets the same envelope namespace.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, municipioName, EnumNFSeType.PortalFacil);

                nfeList.Add(xmlLoad);
            }

            return nfeList;
        }

        /// <summary>
        /// Reads every CompNfse in one fixed namespace into its own NFSe. It uses the provider and
        /// taker rules of ReadAbrasfV1 but has no taker filter. status is set to empty and never
        /// changed.
        /// </summary>
        public List<IXmlMongoDB> GetXmlTinus(string xml, out string status)
        {

            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ListaNfse", "http://www2.tinus.com.br");

            foreach (XmlNode elem in doc.SelectNodes("//ListaNfse:CompNfse", ns))
            {
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, "Numero"));
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                // PrestadorServico is tried before Prestador, and TomadorServico before Tomador
                // below.
                var prestServ = BuscaXml(elem, "PrestadorServico") ?? BuscaXml(elem, "Prestador");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "Cpf");

                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomServ = BuscaXml(elem, "TomadorServico") ?? BuscaXml(elem, "Tomador");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, "Cpf");

                        // A taker block with neither Cnpj nor Cpf skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // The TINUS envelope is the same for every municipality, so an empty name is
                // passed.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.TINUS);

                nfeList.Add(xmlLoad);
            }

            return nfeList;
        }

        /// <summary>
        /// Reads CompNfse nodes under a prefix bound to one URI, or to another when that URI's text
        /// appears anywhere in the input. When the text contains 'ns2' anywhere, the nodes already
        /// selected go to GetXmlGovDigitalNfse, which reads prefixed tag names.
        /// </summary>
        public List<IXmlMongoDB> GetXmlBethaNfse(string xml, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            // The rooting wrapper lets several top-level response documents load together.
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://www.betha.com.br/e-nota-contribuinte-ws");

            // This is a text containment test, so the URI may be found in any attribute or value.
            // The second AddNamespace replaces the first mapping.
            if (xml.Contains("http://www.abrasf.org.br/nfse.xsd"))
            {
                ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://www.abrasf.org.br/nfse.xsd");
            }

            var elemList = doc.SelectNodes("//ConsultarNfseServicoPrestadoResposta:CompNfse", ns);

            // 'ns2' is tested as plain text, so it also matches inside values. The node list was
            // already selected with the mapping above.
            if (xml.Contains("ns2"))
            {
                return this.GetXmlGovDigitalNfse(elemList);
            }

            foreach (XmlNode elem in elemList)
            {
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, "Numero"));
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                // Only PrestadorServico is read here. A note that has only Prestador keeps an
                // empty CnpjEmit.
                var prestServ = BuscaXml(elem, "PrestadorServico");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "Cpf");

                        // A provider block without Cnpj or Cpf skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                // The taker is read from Tomador only, not TomadorServico.
                var tomServ = BuscaXml(elem, "Tomador");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, "Cpf");

                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // The Betha case strips one exact Nfse opening tag and every Nfse closing tag,
                // then writes a single Nfse element back inside its envelope.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.Betha);

                nfeList.Add(xmlLoad);
            }
            return nfeList;
        }

        /// <summary>
        /// Reads each Nfse element, not CompNfse, in the fixed namespace. The provider comes from
        /// DadosPrestador and the taker from Tomador. status is set to empty and never changed.
        /// </summary>
        public List<IXmlMongoDB> GetXmlElotechNfse(string xml, out string status)
        {

            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("Envelope", "");
            ns.AddNamespace("Body", "");
            ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd");


            foreach (XmlNode elem in doc.SelectNodes("//ConsultarNfseServicoPrestadoResposta:Nfse", ns))
            {
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, "Numero"));
                // Unlike most readers, the verification code keeps its dashes, so they also reach
                // InfNFeID.
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                // The provider block here is DadosPrestador. A note without it keeps an empty
                // CnpjEmit and null names.
                var prestServ = BuscaXml(elem, "DadosPrestador");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "Cpf");

                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomServ = BuscaXml(elem, "Tomador");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, "Cpf");
                        // A taker block without Cnpj or Cpf skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.Elotech);

                nfeList.Add(xmlLoad);
            }
            return nfeList;
        }

        /// <summary>
        /// Reads the CompNfse nodes already selected by GetXmlBethaNfse, whose tags may carry an
        /// 'ns2:' prefix. BuscaXml matches the qualified Name, so the prefix is decided once per
        /// note and added to every tag name looked up.
        /// </summary>
        private List<IXmlMongoDB> GetXmlGovDigitalNfse(XmlNodeList elemList)
        {
            var nfeList = new List<IXmlMongoDB>();

            foreach (XmlNode elem in elemList)
            {
                // When the note's inner XML contains 'ns2:Numero', lookups use 'ns2:Numero',
                // 'ns2:Cnpj' and so on; otherwise they use bare names. A note that mixes both
                // forms finds only the form chosen here.
                var nsPrefix = elem.InnerXml.Contains("ns2:Numero") ? "ns2:" : string.Empty;
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, $"{nsPrefix}Numero"));
                // Both '-' and '.' are removed: '1A.2B-3C' becomes '1A2B3C'.
                var cod = BuscaXmlTagValue(elem, $"{nsPrefix}CodigoVerificacao").Replace("-", "").Replace(".", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, $"{nsPrefix}DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, $"{nsPrefix}ValorServicos"));

                var prestadorServico = BuscaXml(elem, $"{nsPrefix}PrestadorServico");
                var cnpjPrestador = String.Empty;

                if (prestadorServico != null)
                {
                    var cpfcnpj = BuscaXml(prestadorServico, $"{nsPrefix}Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestadorServico, $"{nsPrefix}Cpf");

                        // A provider block without a Cnpj or Cpf in the chosen form skips the
                        // note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestadorServico, $"{nsPrefix}RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                // The taker is read from Tomador, with the same prefix.
                var tomadorServico = BuscaXml(elem, $"{nsPrefix}Tomador");
                var cnpjTom = String.Empty;

                if (tomadorServico != null)
                {
                    var cpfcnpj = BuscaXml(tomadorServico, $"{nsPrefix}Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomadorServico, $"{nsPrefix}Cpf");

                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomadorServico, $"{nsPrefix}RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;
                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.GovDigital);

                nfeList.Add(xmlLoad);
            }

            return nfeList;
        }

        /// <summary>
        /// Reads the first tcCompNfse element and returns one record instead of a list. Unlike the
        /// list readers, a provider or taker block without Cnpj or Cpf does not drop the note; the
        /// document is left empty.
        /// </summary>
        public IXmlMongoDB GetXmlCuritibaNfse(string xml, out string status)
        {
            IXmlMongoDB xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("tcCompNfse", "http://www.e-governeapps2.com.br/");

            // If no tcCompNfse is found, comp is null and the next BuscaXmlTagValue call throws
            // NullReferenceException.
            var comp = doc.SelectSingleNode("//tcCompNfse", ns);

            // Numero goes straight to Convert.ToInt32, without ConvertNumberNFSe, so text above
            // 2147483647 throws OverflowException.
            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(comp, "Numero"));
            var cod = BuscaXmlTagValue(comp, "CodigoVerificacao").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(comp, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(comp, "ValorServicos"));

            var prestServ = BuscaXml(comp, "PrestadorServico");
            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    // With neither tag present, CnpjEmit stays empty and the record is still
                    // returned.
                    if (cpfcnpj !=null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(comp, "TomadorServico");


            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            // The Curitiba case rewrites one namespaced Nfse opening tag to a bare one and wraps
            // the rest in ArrayOfTcCompNfse/tcCompNfse.
            xmlLoad.Xml = ReturnXmlAddCabecalho(comp.InnerXml, string.Empty, EnumNFSeType.Curitiba);

            return xmlLoad;
        }

        /// <summary>
        /// Uses the reading rules of GetXmlCuritibaNfse on the first tcCompNfse, but stores that
        /// element's OuterXml unchanged instead of rewrapping it.
        /// </summary>
        public IXmlMongoDB GetXmlSimplissNfse(string xml, out string status)
        {
            IXmlMongoDB xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("tcCompNfse", "");

            var comp = doc.SelectSingleNode("//tcCompNfse", ns);

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(comp, "Numero"));
            var cod = BuscaXmlTagValue(comp, "CodigoVerificacao").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(comp, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(comp, "ValorServicos"));

            var prestServ = BuscaXml(comp, "PrestadorServico");
            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(comp, "TomadorServico");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            // OuterXml keeps the tcCompNfse tag and its attributes as they appear in the source.
            xmlLoad.Xml = comp.OuterXml;

            return xmlLoad;
        }
        /// <summary>
        /// Reads one note in one of two shapes. For 'Londrina (A3)' it reads an EspelhoNfse
        /// element; otherwise it reads ConsultarNotaPrestadorResponse or DadosNota, whose fields
        /// have lower-case names. The provider document always comes from the cnpj argument, which
        /// is also used in the id. Returns null when the second shape finds no node.
        /// </summary>
        public IXmlMongoDB GetXmlSigCorpNfse(string xml, string cnpj, out string status, string municipioName = null)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            if (municipioName == "Londrina (A3)")
            {
                var ns2 = new XmlNamespaceManager(doc.NameTable);
                ns2.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
                ns2.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
                ns2.AddNamespace("EspelhoNfse", "http://iss.londrina.pr.gov.br/nfse/xmlschema/v1_03");

                // There is no null check. Without an EspelhoNfse element in that namespace, node
                // is null and the next BuscaXmlTagValue call throws.
                var node = doc.SelectSingleNode("//EspelhoNfse:EspelhoNfse", ns2);

                var xmlLoad1 = new NFSe();

                xmlLoad1.NumNFe = Convert.ToInt32(BuscaXmlTagValue(node, "Numero"));
                xmlLoad1.CodVerify = BuscaXmlTagValue(node, "CodigoVerificacao").Replace("-", "");
                xmlLoad1.EmissionDate = DateTimeNfse(BuscaXmlTagValue(node, "DataEmissao"));

                xmlLoad1.YearEmission = xmlLoad1.EmissionDate.Year;
                xmlLoad1.MonthEmission = xmlLoad1.EmissionDate.Month;
                xmlLoad1.DayEmission = xmlLoad1.EmissionDate.Day;

                if (!string.IsNullOrEmpty(BuscaXmlTagValue(node, "ValorServicos")))
                {
                    xmlLoad1.Value = Convert.ToDouble(BuscaXmlTagValue(node, "ValorServicos"));
                }

                xmlLoad1.CnpjEmit = cnpj;
                xmlLoad1.FantasyNameEmit = BuscaXmlTagValue(node, "PrestadorRazaoSocial");
                xmlLoad1.CompanyNameEmit = BuscaXmlTagValue(node, "PrestadorRazaoSocial");

                xmlLoad1.FantasyNameDest = BuscaXmlTagValue(node, "TomadorRazaoSocial");
                xmlLoad1.CompanyNameDest = BuscaXmlTagValue(node, "TomadorRazaoSocial");
                xmlLoad1.CnpjDest = BuscaXmlTagValue(node, "TomadorCpfCnpj");

                // Id example: code 'X1Y2', number 7 and cnpj '12345678000190' give
                // 'X1Y2712345678000190'.
                xmlLoad1.InfNFeID = xmlLoad1.CodVerify + xmlLoad1.NumNFe + cnpj;

                xmlLoad1.XmlType = EnumXmlType.NFSe;
                xmlLoad1.Xml = node.OuterXml;

                return xmlLoad1;
            }

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNotaPrestadorResponse", "");

            // Both queries are unprefixed, so each matches its element only when it has no
            // namespace. DadosNota is tried only when the first query finds nothing.
            var doc2 = doc.SelectSingleNode("//ConsultarNotaPrestadorResponse", ns) ?? doc.SelectSingleNode("//DadosNota", ns);

            if (doc2 != null)
            {
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(doc2, "nota"));
                var cod = BuscaXmlTagValue(doc2, "autenticidade").Replace("-", "");
                xmlLoad.CodVerify = cod;
                // dt_conversao supplies the emission date for this shape.
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(doc2, "dt_conversao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                // As in the first shape, an empty valor leaves Value at 0 rather than throwing.
                if (!string.IsNullOrEmpty(BuscaXmlTagValue(doc2, "valor")))
                {
                    xmlLoad.Value = Convert.ToDouble(BuscaXmlTagValue(doc2, "valor"));
                }

                xmlLoad.CnpjEmit = cnpj;
                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(doc2, "prestador_razao");
                xmlLoad.CompanyNameEmit = BuscaXmlTagValue(doc2, "prestador_razao");

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(doc2, "razao_tomador");
                xmlLoad.CompanyNameDest = BuscaXmlTagValue(doc2, "razao_tomador");
                // The taker document is copied as read, with no fourteen-zero fallback.
                xmlLoad.CnpjDest = BuscaXmlTagValue(doc2, "cnpj_tomador");

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpj;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                xmlLoad.Xml = doc2.OuterXml;

                return xmlLoad;
            }

            return null;
        }

        /// <summary>
        /// Reads CompNfse nodes whose namespace and envelope type depend on municipioName. If the
        /// mapped query finds nothing, the prefix is bound to an empty URI and the query runs
        /// again. The tag prefix (ns4:, none or ns2:) is then detected once from the first note and
        /// used for every note.
        /// </summary>
        public List<IXmlMongoDB> GetXmlGinfesNfse(string xml, string municipioName, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            if (municipioName == "São José dos Pinhais")
            {
                // The exact declaration text of the extra 'default' prefix is removed from the
                // CompNfse tags so they read as plain CompNfse. Any other spelling of that
                // declaration stays in place.
                xml = xml.Replace("CompNfse xmlns:default=\"http://nfe.sjp.pr.gov.br/tipos_v03.xsd\"", "CompNfse");
            }

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);

            var type = EnumNFSeType.Ginfes;

            // Fortaleza and São José dos Pinhais have their own URIs. Itaguai uses another URI and
            // switches the envelope type to TiPlan. All other names use the default.
            switch (municipioName)
            {
                case "Fortaleza":
                    ns.AddNamespace("ConsultarNfseResposta", "http://www.ginfes.com.br/tipos_v03.xsd");
                    break;
                case "São José dos Pinhais":
                    ns.AddNamespace("ConsultarNfseResposta", "http://nfe.sjp.pr.gov.br/servico_consultar_nfse_resposta_v03.xsd");
                    break;
                case "Itaguai":
                    type = EnumNFSeType.TiPlan;
                    ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");
                    break;
                default:
                    ns.AddNamespace("ConsultarNfseResposta", "http://www.ginfes.com.br/servico_consultar_nfse_resposta_v03.xsd");
                    break;
            }

            var elementList = doc.SelectNodes("//ConsultarNfseResposta:CompNfse", ns);

            // The retry runs only when the first query returned an empty list, and its
            // AddNamespace replaces the URI chosen by the switch.
            if (elementList != null && elementList.Count == 0)
            {
                ns.AddNamespace("ConsultarNfseResposta", "");
                elementList = doc.SelectNodes("//ConsultarNfseResposta:CompNfse", ns);
            }
                

            string ufs = string.Empty;
            string ufs2 = string.Empty;
            string nsp = string.Empty;

            if (elementList != null && elementList.Count > 0)
            {
                // Detection order matters: ns4 is checked first, then no prefix, then ns2, and
                // each later hit overwrites the earlier one. A first note holding both Uf and
                // ns2:Uf ends with 'ns2:'. With no Uf at all, the prefix stays empty.
                var u1 = BuscaXmlTagValue(elementList[0], "ns4:Uf");
                ufs = BuscaXmlTagValue(elementList[0], "Uf");
                ufs2 = BuscaXmlTagValue(elementList[0], "ns2:Uf");

                if (!string.IsNullOrEmpty(u1))
                {
                    nsp = "ns4:";
                }

                if (!string.IsNullOrEmpty(ufs))
                {
                    nsp = "";
                }

                if (!string.IsNullOrEmpty(ufs2))
                {
                    nsp = "ns2:";
                }
            }
                

            // Every note uses the prefix detected from the first one, so a list that mixes
            // prefixes reads only the notes that use that one.
            foreach (XmlNode elem in elementList)
            {
                var xmlLoad = new NFSe();

                xmlLoad.NumNFe = ConvertNumberNFSe(BuscaXmlTagValue(elem, $"{nsp}Numero"));
                var cod = BuscaXmlTagValue(elem, $"{nsp}CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, $"{nsp}DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, $"{nsp}ValorServicos"));

                var prestServ = BuscaXml(elem, $"{nsp}PrestadorServico");
                var cnpjPrestador = String.Empty;


                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, $"{nsp}Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, $"{nsp}Cpf");

                        // A provider block without Cnpj or Cpf skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, $"{nsp}RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomServ = BuscaXml(elem, $"{nsp}TomadorServico");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, $"{nsp}Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, $"{nsp}Cpf");

                        // Unlike the provider, a taker block with neither tag keeps the note and
                        // gets fourteen zeros.
                        if (cpfcnpj != null)
                            cnpjTom = cpfcnpj.InnerText;
                        else
                            cnpjTom = "00000000000000";
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, $"{nsp}RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // type is Ginfes, or TiPlan for Itaguai. The Ginfes envelope also varies for
                // Fortaleza and Franca.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, municipioName, type);

                nfeList.Add(xmlLoad);
            }
            return nfeList;
        }

        /// <summary>
        /// Reads each NFe element with no namespace. GetNFSe calls it after removing the municipal
        /// namespace URI from the text, which leaves the elements unqualified. Every record stores
        /// the whole input text as Xml, not just its own note.
        /// </summary>
        public List<IXmlMongoDB> GetXmlBlumenau(string xml, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = "";

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            // The 'NFe' prefix bound to an empty URI lets the relative queries below name elements
            // with no namespace.
            ns.AddNamespace("NFe", "");

            var elemList = doc.SelectNodes("//NFe", ns);

            foreach (XmlNode elem in elemList)
            {
                var xmlLoad = new NFSe();

                // Number and verification code are looked up inside elem, so each note keeps its
                // own.
                var node = elem.SelectSingleNode(".//NFe:ChaveNFe//NFe:NumeroNFe", ns);

                // node is null when the note has no ChaveNFe/NumeroNFe, and reading InnerText then
                // throws NullReferenceException.
                xmlLoad.NumNFe = Convert.ToInt32(node.InnerText);
                var codverify = elem.SelectSingleNode(".//NFe:ChaveNFe//NFe:CodigoVerificacao", ns);
                xmlLoad.CodVerify = codverify.InnerText;
                // The remaining fields use BuscaXmlTagValue on the whole note, so the first
                // matching tag in document order is used.
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissaoNFe"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                var prestServ = BuscaXml(elem, "CPFCNPJPrestador");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "CNPJ");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "CPF");

                        // A CPFCNPJPrestador block with neither CNPJ nor CPF skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    // The provider name is searched for as RazaoSocialPrestador anywhere in the
                    // note.
                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(elem, "RazaoSocialPrestador");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomServ = BuscaXml(elem, "CPFCNPJTomador");
                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, "CNPJ");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, "CPF");


                        // A CPFCNPJTomador block with neither CNPJ nor CPF skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(elem, "RazaoSocialTomador");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                // Regex.Replace removes every '-' from the joined id, so dashes in the code or the
                // document disappear. 'A-1' plus number 9 and '123-4' gives 'A191234'.
                xmlLoad.InfNFeID = Regex.Replace(codverify.InnerText + xmlLoad.NumNFe + cnpjPrestador, "-", "");

                xmlLoad.XmlType = EnumXmlType.NFSe;
                xmlLoad.Xml = xml;

                nfeList.Add(xmlLoad);
            }

            return nfeList;
        }

        /// <summary>
        /// Reads CompNfse nodes at a fixed path of nfse-prefixed elements. Lookups use the literal
        /// 'nfse:' names because BuscaXml compares qualified names, so a response that binds the
        /// same namespace to another prefix yields no fields.
        /// </summary>
        public List<IXmlMongoDB> GetXmlJoaoPessoa(string xml, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = "";

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("dsig", "http://www.w3.org/2000/09/xmldsig#");
            ns.AddNamespace("nfse", "http://www.abrasf.org.br/nfse.xsd");

            // The path requires the response, list and note elements in that nesting, with any
            // depth between them.
            var elemList = doc.SelectNodes("//nfse:ConsultarNfseServicoPrestadoResposta//nfse:ListaNfse//nfse:CompNfse", ns);

            foreach (XmlNode elem in elemList)
            {
                var xmlLoad = new NFSe();

                // A missing nfse:Numero gives an empty string, so Convert.ToInt32 throws and the
                // whole list is lost.
                xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(elem, "nfse:Numero"));
                var cod = BuscaXmlTagValue(elem, "nfse:CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "nfse:DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "nfse:ValorServicos"));

                var prestServ = BuscaXml(elem, "nfse:PrestadorServico");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "nfse:Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "nfse:Cpf");


                        // A provider block without nfse:Cnpj or nfse:Cpf skips the note.
                        if (cpfcnpj == null)
                            continue;

                        cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "nfse:RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;
                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var Tomador = BuscaXml(elem, "nfse:Tomador");
                var cnpjTom = String.Empty;

                if (Tomador != null)
                {
                    var cpfcnpj = BuscaXml(Tomador, "nfse:Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(Tomador, "nfse:Cpf");

                        // A taker block without either tag skips the note too.
                        if (cpfcnpj == null)
                            continue;

                        cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(Tomador, "nfse:RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = Regex.Replace(cod + xmlLoad.NumNFe + cnpjPrestador, "-", "");

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // The JoaoPessoa case strips the one versioned Nfse opening tag and its closing
                // tag, then writes them back inside the envelope.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.JoaoPessoa);

                nfeList.Add(xmlLoad);
            }
            return nfeList;
        }

        /// <summary>
        /// Uses the reading rules of GetXmlSimplissNfse, except that an absent TomadorServico
        /// leaves CnpjDest as an empty string instead of fourteen zeros.
        /// </summary>
        public IXmlMongoDB GetXmlAssisNfse(string xml, out string status)
        {


            IXmlMongoDB xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("tcCompNfse", "");

            var comp = doc.SelectSingleNode("//tcCompNfse", ns);

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(comp, "Numero"));
            var cod = BuscaXmlTagValue(comp, "CodigoVerificacao").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(comp, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(comp, "ValorServicos"));

            var prestServ = BuscaXml(comp, "PrestadorServico");
            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(comp, "TomadorServico");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            // The stored XML is the tcCompNfse element as found, not a rebuilt envelope.
            xmlLoad.Xml = comp.OuterXml;

            return xmlLoad;
        }

        /// <summary>
        /// Reads CompNfse nodes in one fixed namespace. Fields are looked up by their literal 'tc:'
        /// names, so the response must use that prefix. A missing Cpf falls back to fourteen zeros
        /// instead of dropping the note.
        /// </summary>
        public List<IXmlMongoDB> GetXmlIssNet(string xml, out string status)
        {
           
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseResposta", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_resposta.xsd");

            var elemList = doc.SelectNodes("//ConsultarNfseResposta:CompNfse", ns);

            foreach (XmlNode elem in elemList)
            {
                var xmlLoad = new NFSe();

                // Convert.ToInt32 is called directly, so an empty or oversized tc:Numero throws.
                xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(elem, "tc:Numero"));
                var cod = BuscaXmlTagValue(elem, "tc:CodigoVerificacao").Replace("-", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "tc:DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "tc:ValorServicos"));

                var prestServ = BuscaXml(elem, "tc:IdentificacaoPrestador");
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "tc:Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "tc:Cpf");
                        // The null-conditional and ?? give fourteen zeros when the block has
                        // neither tc:Cnpj nor tc:Cpf.
                        cnpjPrestador = cpfcnpj?.InnerText ?? "00000000000000";
                    }

                    // RazaoSocial is searched from the whole CompNfse, so the first tc:RazaoSocial
                    // in document order is used for the provider name.
                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(elem, "tc:RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;
                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var Tomador = BuscaXml(elem, "tc:IdentificacaoTomador");
                var cnpjTom = String.Empty;

                if (Tomador != null)
                {
                    var cpfcnpj = BuscaXml(Tomador, "tc:Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else {
                        cpfcnpj = BuscaXml(Tomador, "tc:Cpf");
                        cnpjTom = cpfcnpj?.InnerText ?? "00000000000000";
                        }

                    // The taker name is searched from the parent of IdentificacaoTomador, so a
                    // tc:RazaoSocial beside the identification block is found.
                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(Tomador.ParentNode, "tc:RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                // CodVerify already has its dashes removed, so the id is code, number and provider
                // document.
                xmlLoad.InfNFeID = xmlLoad.CodVerify + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // The IssNet envelope declares the tc and ts prefixes, so the inner 'tc:' tags
                // stay valid when the text is parsed again.
                xmlLoad.Xml = ReturnXmlAddCabecalho(elem.InnerXml, string.Empty, EnumNFSeType.IssNet);

                nfeList.Add(xmlLoad);
            }
                return nfeList;         
        }

        /// <summary>
        /// Reads CompNfse elements with no namespace through a prefix bound to an empty URI. The
        /// verification code loses its dots instead of its dashes, and each record stores its
        /// CompNfse element as it stands.
        /// </summary>
        public List<IXmlMongoDB> GetXmlAbaco(string xml, out string status)
        {
            var nfeList = new List<IXmlMongoDB>();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseResposta", "");

            var elemList = doc.SelectNodes("//ConsultarNfseResposta:CompNfse", ns);

            foreach (XmlNode elem in elemList)
            {
                var xmlLoad = new NFSe();

                // Convert.ToInt32 is called directly, without ConvertNumberNFSe.
                xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(elem, "Numero"));
                // '12.34.56' becomes '123456'; any dashes are kept.
                var cod = BuscaXmlTagValue(elem, "CodigoVerificacao").Replace(".", "");
                xmlLoad.CodVerify = cod;
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elem, "DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elem, "ValorServicos"));

                var prestServ = BuscaXml(elem, "IdentificacaoPrestador");           
                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, "Cpf");
                        // Neither Cnpj nor Cpf gives fourteen zeros; the note is kept.
                        cnpjPrestador = cpfcnpj?.InnerText ?? "00000000000000";
                    }

                    // RazaoSocial is searched from the whole note, so the provider gets the first
                    // match.
                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(elem, "RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;
                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomador = BuscaXml(elem, "IdentificacaoTomador"); 
                var cnpjTom = String.Empty;

                if (tomador != null)
                {
                    var cpfcnpj = BuscaXml(tomador, "Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomador, "Cpf");
                        cnpjTom = cpfcnpj?.InnerText ?? "00000000000000";
                    }
                        

                    // The taker name is searched from the parent of IdentificacaoTomador, the same
                    // as GetXmlIssNet.
                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomador.ParentNode, "RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                xmlLoad.InfNFeID = xmlLoad.CodVerify + xmlLoad.NumNFe + cnpjPrestador;

                xmlLoad.XmlType = EnumXmlType.NFSe;
                // OuterXml keeps the CompNfse tag itself, so no envelope needs to be added.
                xmlLoad.Xml = elem.OuterXml;

                nfeList.Add(xmlLoad);
            }
            return nfeList;
        }

        /// <summary>
        /// Reads the first tcCompNfse into one record. The taker comes from a Tomador element, and
        /// the stored XML is the whole input text.
        /// </summary>
        public IXmlMongoDB GetXmlFiorilliNfse(string xml, out string status)
        {
            IXmlMongoDB xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("tcCompNfse", "");

            var comp = doc.SelectSingleNode("//tcCompNfse", ns);

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(comp, "Numero"));
            var cod = BuscaXmlTagValue(comp, "CodigoVerificacao").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(comp, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(comp, "ValorServicos"));

            var prestServ = BuscaXml(comp, "PrestadorServico");
            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            // This reader uses Tomador, whereas GetXmlCuritibaNfse and GetXmlSimplissNfse use
            // TomadorServico.
            var tomServ = BuscaXml(comp, "Tomador");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + cnpjPrestador;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Returns true when no ListaMensagemRetorno with text is found, otherwise false with a
        /// status text. Five namespace mappings are tried in order, each only when the previous one
        /// found nothing. Later AddNamespace calls with the same prefix replace its URI.
        /// </summary>
        public bool ValidateReturnAbrasf(string xml, out string status, XmlLib.NFSe.EnumNFSeType type = EnumNFSeType.Abrasf)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");

            var msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:ListaMensagemRetorno", ns);

            if(msgRetorno == null)
            {
                // Range responses are searched through a separate prefix.
                ns.AddNamespace("ConsultarNfseFaixaResposta", "http://www.abrasf.org.br/nfse.xsd");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseFaixaResposta:ListaMensagemRetorno", ns);
            }

            if (msgRetorno == null)
            {
                ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/nfse");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:ListaMensagemRetorno", ns);
            }

            if (msgRetorno == null)
            {
                ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/nfse.xsd");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:ListaMensagemRetorno", ns);
            }

            if (msgRetorno == null)
            {
                // Last attempt: the prefix bound to an empty URI, for responses with no namespace.
                ns.AddNamespace("ConsultarNfseResposta", "");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:ListaMensagemRetorno", ns);
            }

            // A list that is missing or has no text counts as success.
            if (string.IsNullOrEmpty(msgRetorno?.InnerText))
            {
                return true;
            }


            // Each BuscaXmlTagValue returns the first match in the list, so only the first message
            // is reported when several are returned.
            var cod = BuscaXmlTagValue(msgRetorno, "Codigo");
            var msg = BuscaXmlTagValue(msgRetorno, "Mensagem");
            var cor = BuscaXmlTagValue(msgRetorno, "Correcao");

            // For PRONIM, code E74 gets a fixed no-result message. The method still returns false.
            if (type == EnumNFSeType.PRONIM && cod == "E74")
            {
                msg = "Consulta não retornou resultado.";
            }


            // Example: Codigo 'E10', Mensagem 'Invalid' and an empty Correcao give 'E10 - Invalid
            // ()'.
            status = cod + " - " + msg + " (" + cor + ")";

            return false;
        }

        /// <summary>
        /// Works like ValidateReturnAbrasf with two mappings, but any ListaMensagemRetorno found
        /// returns false, even one with no text.
        /// </summary>
        public bool ValidateReturnPortalFacil(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");

            var msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:ListaMensagemRetorno", ns);

            if (msgRetorno == null)
            {
                ns.AddNamespace("ConsultarNfseFaixaResposta", "http://www.abrasf.org.br/nfse.xsd");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseFaixaResposta:ListaMensagemRetorno", ns);
            }

            if (msgRetorno == null)
            {
                return true;
            }

            var cod = BuscaXmlTagValue(msgRetorno, "Codigo");
            var msg = BuscaXmlTagValue(msgRetorno, "Mensagem");
            var cor = BuscaXmlTagValue(msgRetorno, "Correcao");

            // The status text uses the same 'code - message (correction)' form as
            // ValidateReturnAbrasf.
            status = cod + " - " + msg + " (" + cor + ")";

            return false;
        }

        /// <summary>
        /// Looks straight for the first MensagemRetorno in the fixed namespace. The status holds
        /// code and message, with no correction part.
        /// </summary>
        public bool ValidateReturnTinus(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ListaMensagemRetorno", "http://www2.tinus.com.br");

            var msgRetorno = doc.SelectSingleNode("//ListaMensagemRetorno:MensagemRetorno", ns);

            if (msgRetorno == null)
            {
                return true;
            }

            var cod = BuscaXmlTagValue(msgRetorno, "Codigo");
            var msg = BuscaXmlTagValue(msgRetorno, "Mensagem");

            status = cod + " - " + msg;

            return false;
        }

        /// <summary>
        /// Success depends on the text of the first Cabecalho element: anything other than exactly
        /// 'false' returns true. On 'false', code and description come from the first Erro element.
        /// </summary>
        public bool ValidateReturnPaulistana(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);


            // InnerText is the joined text of all Cabecalho descendants, and the failure path
            // needs it to equal 'false' exactly. With no Cabecalho, the call throws
            // NullReferenceException.
            if (doc.SelectSingleNode("//Cabecalho").InnerText != "false")
            {
                
                return true;
            }
                

            // If no Erro exists, msgRetorno is null and BuscaXmlTagValue throws.
            var msgRetorno = doc.SelectSingleNode("//Erro");

            var cod = BuscaXmlTagValue(msgRetorno, "Codigo");
            var msg = BuscaXmlTagValue(msgRetorno, "Descricao");

            status = cod + " - " + msg;

            return false;
        }

        /// <summary>
        /// Tries three namespace URIs in order to find ListaMensagemRetorno and returns true when
        /// none matches. On a hit, the first MensagemRetorno inside the list supplies code and
        /// message.
        /// </summary>
        public bool ValidateReturnAbrasfV2(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://www.betha.com.br/e-nota-contribuinte-ws");

            var msgRetorno = doc.SelectSingleNode("//ConsultarNfseServicoPrestadoResposta:ListaMensagemRetorno", ns);

            if (msgRetorno == null)
            {
                ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://www.abrasf.org.br/nfse.xsd");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseServicoPrestadoResposta:ListaMensagemRetorno", ns);
            }

            if (msgRetorno == null)
            {
                ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd");
                msgRetorno = doc.SelectSingleNode("//ConsultarNfseServicoPrestadoResposta:ListaMensagemRetorno", ns);
            }


            if (msgRetorno == null)
            {
                return true;
            }

            // A list with no MensagemRetorno child leaves msg1 null, and the next call throws.
            var msg1 = BuscaXml(msgRetorno, "MensagemRetorno");

            var cod = BuscaXmlTagValue(msg1, "Codigo");
            var msg = BuscaXmlTagValue(msg1, "Mensagem");

            status = cod + " - " + msg;

            return false;
        }

        /// <summary>
        /// Looks for the error list only under nfse:ConsultarNfseServicoPrestadoResposta and reads
        /// tags by their literal 'nfse:' names. The rooting wrapper lets several top-level elements
        /// load.
        /// </summary>
        public bool ValidateReturnJoaoPessoa(string xml, out string status)
        {
            status = string.Empty;
            var doc1 = new XmlDocument { XmlResolver = null };
            doc1.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(doc1.NameTable);
            ns.AddNamespace("dsig", "http://www.w3.org/2000/09/xmldsig#");
            ns.AddNamespace("nfse", "http://www.abrasf.org.br/nfse.xsd");

            var msgRetorno = doc1.SelectSingleNode("//nfse:ConsultarNfseServicoPrestadoResposta//nfse:ListaMensagemRetorno", ns);


            if (msgRetorno == null)
            {
                return true;
            }

            // Only the first nfse:MensagemRetorno is reported.
            var msg1 = BuscaXml(msgRetorno, "nfse:MensagemRetorno");

            var cod = BuscaXmlTagValue(msg1, "nfse:Codigo");
            var msg = BuscaXmlTagValue(msg1, "nfse:Mensagem");

            status = cod + " - " + msg;

            return false;
        }

        /// <summary>
        /// Removes the municipal namespace URI and one exact XML declaration from the text before
        /// loading. Returns true when the root has no RetornoConsulta, or when that element has no
        /// Alerta. Otherwise status holds code, description and note number.
        /// </summary>
        public bool ValidateReturnBlumenau(string xml, out string status)
        {
            status = string.Empty;

            // Removing the URI text turns a default namespace declaration into an empty one, so
            // the elements load without a namespace.
            xml = xml.Replace("http://nfse.blumenau.sc.gov.br", "");
            xml = xml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            if (!string.IsNullOrEmpty(xml))
            {
                doc.LoadXml(xml);
                    }

            // With the declaration removed, doc.FirstChild is the root element. BuscaXml also
            // checks the root itself.
            var rConsulta = BuscaXml(doc.FirstChild, "RetornoConsulta");

            if (rConsulta == null)
            {
                return true;
            }


            var erro = BuscaXml(rConsulta, "Alerta");

            if (erro == null)
            {
                return true;
            }


            var cod = BuscaXmlTagValue(erro, "Codigo");
            var msg = BuscaXmlTagValue(erro, "Descricao");
            var numero = BuscaXmlTagValue(erro, "NumeroNFe");

            // Example: Codigo '203', Descricao 'X' and NumeroNFe '15' give '203 - X - 15'.
            status = cod + " - " + msg + " - " + numero;

            return false;
        }

        /// <summary>
        /// Normalizes the response text, then looks for an error list under a 'p1:' prefix or none.
        /// xmlResult receives the normalized text on every return, so the caller gets the same text
        /// these lookups saw. Returns true when no list or no message is found.
        /// </summary>
        public bool ValidateReturnGinfes(string xml, out string status, out string xmlResult)
        {
            xmlResult = string.Empty;
            status = string.Empty;

            // When messages use the 'p1:' prefix, bare </MensagemRetorno> closing tags are renamed
            // to match, and every '?' in the text is removed as well.
            if (xml.Contains("<p1:MensagemRetorno>"))
            {
                xml = xml.Replace("</MensagemRetorno>", "</p1:MensagemRetorno>").Replace("?", "");
            }

            // The 'ns4:' and 'ns3:' prefixes are removed as text, which leaves those elements with
            // bare names for the lookups below.
            xml = xml.Replace("ns4:", "").Replace("ns3:", "");
            xml = xml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>", "");

            var doc = new XmlDocument { XmlResolver = null };

            if (!string.IsNullOrEmpty(xml))
            {
                doc.LoadXml(xml);
            }

            var ns = String.Empty;
            var msgRetorno = BuscaXml(doc.FirstChild, "p1:ListaMensagemRetorno");
            var msgRetorno2 = BuscaXml(doc.FirstChild, "ListaMensagemRetorno");

            if (msgRetorno != null)
            {
                ns = "p1:";
            }

            // An unprefixed list wins over a 'p1:' one when both exist, and ns is set to match it.
            if (msgRetorno2 != null)
            {
                msgRetorno = msgRetorno2;
                ns = "";
            }

            if (msgRetorno2 == null && msgRetorno == null)
            {
                // Fallback: the messages are searched under ConsultarNfseResposta using bare
                // names, since ns is still empty here.
                msgRetorno = BuscaXml(doc.FirstChild, "ConsultarNfseResposta");
            }

            xmlResult = xml;

            if (msgRetorno == null)
            {
                return true;
            }

            // ns is 'p1:' or empty, matching the list found above.
            var msg1 = BuscaXml(msgRetorno, $"{ns}MensagemRetorno");

            if (msg1 == null)
            {
                return true;
            }

            var cod = BuscaXmlTagValue(msg1, $"{ns}Codigo");
            var msg = BuscaXmlTagValue(msg1, $"{ns}Mensagem");
            var cor = BuscaXmlTagValue(msg1, $"{ns}Correcao");

            xmlResult = xml;

            // Example: Codigo 'E4', Mensagem 'Bad' and Correcao 'Fix' give 'E4 - Bad - Fix'.
            status = cod + " - " + msg + " - " + cor;

            return false;
        }

        /// <summary>
        /// Looks for the first MensagemRetorno in one fixed namespace and reports its code, message
        /// and correction.
        /// </summary>
        public bool ValidateReturnTIPlan(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };

            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");

            var msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:MensagemRetorno", ns);


            if (msgRetorno == null)
            {
                return true;
            }

            // BuscaXml returns the node itself when its Name already matches, so for an unprefixed
            // MensagemRetorno msg1 is msgRetorno.
            var msg1 = BuscaXml(msgRetorno, $"MensagemRetorno");

            var cod = BuscaXmlTagValue(msg1, $"Codigo");
            var msg = BuscaXmlTagValue(msg1, $"Mensagem");
            var cor = BuscaXmlTagValue(msg1, $"Correcao");

            status = cod + " - " + msg + " - " + cor;

            return false;
        }

        /// <summary>
        /// Removes one exact XML declaration, then looks under the root for
        /// ns1:RetornoConsultaNotas and its Erros element. Returns true when either is missing.
        /// </summary>
        public bool ValidateReturnIssDigital(string xml, out string status)
        {
            status = string.Empty;

            xml = xml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");

            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var consultaNotas = BuscaXml(doc.FirstChild, "ns1:RetornoConsultaNotas");

            if (consultaNotas == null)
            {
                return true;
            }

            var erros = BuscaXml(consultaNotas, "Erros");

            if (erros == null)
            {
                return true;
            }

            // Code and description come from the first matching tags inside Erros.
            var cod = BuscaXmlTagValue(erros, "Codigo");
            var msg = BuscaXmlTagValue(erros, "Descricao");

            status = cod + " - " + msg;

            return false;
        }

        /// <summary>
        /// Looks up the error list through a prefix bound to an empty URI. Any list found returns
        /// false with 'code - message (correction)'.
        /// </summary>
        public bool ValidateReturnAbaco(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };

            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNfseResposta", "");

            var msgRetorno = doc.SelectSingleNode("//ConsultarNfseResposta:ListaMensagemRetorno", ns);


            if (msgRetorno == null)
            {
                return true;
            }


            var cod = BuscaXmlTagValue(msgRetorno, $"Codigo");
            var msg = BuscaXmlTagValue(msgRetorno, $"Mensagem");
            var cor = BuscaXmlTagValue(msgRetorno, $"Correcao");

            status = cod + " - " + msg + " (" + cor + ")";

            return false;
        }

        /// <summary>
        /// Searches depth-first, in pre-order, by qualified Name ('prefix:local'), starting with
        /// node itself. Returns the first match in document order, or null. Names are compared
        /// exactly, so 'Cnpj' and 'CNPJ' differ and a prefixed tag needs its prefix. node must not
        /// be null. Text nodes are named '#text', so they never match a tag name.
        /// </summary>
        private static XmlNode BuscaXml(XmlNode node, string nodeName)
        {
            if (node.Name == nodeName)
            {
                return node;
            }
            if (node.ChildNodes.Count == 0)
            {
                return null;
            }
            // Children are tried in order, and the first subtree with a match ends the search. A
            // match nested in an earlier sibling therefore wins over a later sibling.
            foreach (var child in node.ChildNodes)
            {
                var found = BuscaXml((XmlNode)child, nodeName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the InnerText of the first element named nodeName at or below node, or an empty
        /// string when there is none; it never returns null. Callers that convert the result with
        /// Convert.ToInt32, DateTimeNfse or ConvertValueNfse therefore throw FormatException on a
        /// missing tag. node must not be null.
        /// </summary>
        private static string BuscaXmlTagValue(XmlNode node, string nodeName)
        {
            if (node.Name == nodeName)
            {
                return node.InnerText;
            }
            else if (node.ChildNodes.Count == 0)
            {
                return string.Empty;
            }

            foreach (var child in node.ChildNodes)
            {
                // Children are searched with BuscaXml, so the match rules are the same as there.
                var found = BuscaXml((XmlNode)child, nodeName);
                if (found != null)
                {
                    return found.InnerText;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Convert.ToDateTime uses the thread's current culture. ISO 8601 text with a 'T' separator
        /// parses the same under any culture, but the day and month order of other formats depends
        /// on it. Empty text throws FormatException.
        /// </summary>
        private static DateTime DateTimeNfse(string date)
        {
            return Convert.ToDateTime(date);
        }

        /// <summary>
        /// Builds a standalone document around a note's inner XML. Each case first removes or
        /// rewrites known Nfse tags by exact text, then wraps the result in a fixed envelope for
        /// that type. municipioName matters only in the Abrasf and Ginfes cases. Types without a
        /// case return an empty string.
        /// </summary>
        private static string ReturnXmlAddCabecalho(string xml, string municipioName, EnumNFSeType type)
        {
            switch (type)
            {
                case EnumNFSeType.PortalFacil:

                    // Only this exact opening tag is simplified; any other Nfse opening tag passes
                    // through unchanged.
                    xml = xml.Replace("<Nfse versao=\"2.02\" xmlns=\"http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd\">", "<Nfse>");

                    return "<ConsultarNfseFaixaResposta xmlns=\"http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd\"><ListaNfse><CompNfse>" + xml + "</CompNfse></ListaNfse></ConsultarNfseFaixaResposta>";

                case EnumNFSeType.Paulistana:

                    return "<RetornoConsulta xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.prefeitura.sp.gov.br/nfe\"><NFe xmlns=\"\">" + xml + "</NFe></RetornoConsulta>";

                case EnumNFSeType.GovDigital:
                    return "<ns2:ConsultarNfseServicoTomadoResposta  xmlns=\"http://www.w3.org/2000/09/xmldsig#\" xmlns:ns2=\"http://www.abrasf.org.br/nfse.xsd\"><ns2:ListaNfse><ns2:CompNfse>" + xml + "</ns2:CompNfse></ns2:ListaNfse></ns2:ConsultarNfseServicoTomadoResposta>";

                case EnumNFSeType.Abrasf:
                    // The listed Nfse opening tags and every Nfse closing tag are removed, and the
                    // content goes into the single Nfse element written below. An opening tag
                    // whose attributes differ in order or value is not removed and ends up nested
                    // inside it.
                    xml = xml.Replace("<Nfse xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\">", "");
                    xml = xml.Replace("</Nfse>", "");
                    xml = xml.Replace("</ns2:Nfse>", "");
                    xml = xml.Replace("<Nfse xmlns=\"http://www.abrasf.org.br/nfse.xsd\" versao=\"1.00\">", "");
                    xml = xml.Replace("<Nfse versao=\"2.02\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">", "");
                    xml = xml.Replace("<ns2:Nfse versao=\"2.01\" xmlns:ns2=\"http://www.abrasf.org.br/nfse.xsd\">", "");
                    xml = xml.Replace("<Nfse xmlns=\"http://www.abrasf.org.br/nfse\">", "");
                    xml = xml.Replace("<Nfse versao=\"2.03\">", "");

                    // Belo Horizonte, Montes Claros and Goiânia (A3) each get their own envelope;
                    // every other name gets the default one below.
                    if (municipioName == "Belo Horizonte")
                    {
                        return "<ConsultarNfseResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaNfse><CompNfse><Nfse>" + xml + "</Nfse></CompNfse></ListaNfse></ConsultarNfseResposta>";
                    }

                    if (municipioName == "Montes Claros")
                    {
                        return "<ConsultarNfseFaixaResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaNfse><CompNfse><Nfse>" + xml + "</Nfse></CompNfse></ListaNfse></ConsultarNfseFaixaResposta>";
                    }

                    if (municipioName == "Goiânia (A3)")
                    {
                        return "<ConsultarNfseRpsResposta xmlns=\"http://nfse.goiania.go.gov.br/xsd/nfse_gyn_v02.xsd\"><CompNfse><Nfse>" + xml + "</Nfse></CompNfse></ConsultarNfseRpsResposta>";
                    }

                    return "<ConsultarNfseResposta xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"  xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\"><ListaNfse><CompNfse><Nfse>" + xml + "</Nfse></CompNfse></ListaNfse></ConsultarNfseResposta>";

                case EnumNFSeType.Betha:

                    xml = xml.Replace("<Nfse versao=\"2.02\" xmlns=\"http://www.betha.com.br/e-nota-contribuinte-ws\">", "");
                    xml = xml.Replace("</Nfse>", "");

                    return "<ConsultarNfseServicoPrestadoResposta xmlns=\"http://www.betha.com.br/e-nota-contribuinte-ws\"><ListaNfse><CompNfse><Nfse versao=\"2.02\">" + xml + "</Nfse></CompNfse></ListaNfse></ConsultarNfseServicoPrestadoResposta>";

                case EnumNFSeType.Ginfes:

                    // Prefixed, default-namespace and bare Nfse tags are all removed before the
                    // content is wrapped.
                    xml = xml.Replace("<ns4:Nfse xmlns:ns4=\"http://www.ginfes.com.br/tipos_v03.xsd\">", "");
                    xml = xml.Replace("</ns4:Nfse>", "");
                    xml = xml.Replace("<Nfse xmlns=\"http://www.ginfes.com.br/tipos_v03.xsd\">", "");
                    xml = xml.Replace("<Nfse>", "");
                    xml = xml.Replace("</Nfse>", "");

                    if (municipioName == "Fortaleza")
                    {
                        return "<ConsultarNfseResposta xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\" xmlns=\"http://www.ginfes.com.br/tipos_v03.xsd\" xmlns:ns3=\"http://www.ginfes.com.br/servico_consultar_nfse_resposta_v03.xsd\"><ListaNfse><CompNfse><Nfse>" + xml + "</Nfse></CompNfse></ListaNfse></ConsultarNfseResposta>";
                    }

                    // Franca gets a different root, ns2:NFSE, without the ListaNfse and CompNfse
                    // levels.
                    if (municipioName == "Franca")
                    {
                        return "<ns2:NFSE xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\" xmlns:ns3=\"http://www.ginfes.com.br/servico_consultar_nfse_envio\" xmlns:ns4=\"http://www.ginfes.com.br/tipos\" xmlns:ns5=\"http://www.ginfes.com.br/servico_cancelar_nfse_envio\"><ns2:Nfse>" + xml + "</ns2:Nfse></ns2:NFSE>";
                    }

                    return "<ConsultarNfseResposta xmlns:ns2=\"http://www.w3.org/2000/09/xmldsig#\" xmlns:ns4=\"http://www.ginfes.com.br/tipos_v03.xsd\" xmlns:ns3=\"http://www.ginfes.com.br/servico_consultar_nfse_resposta_v03.xsd\"><ListaNfse><CompNfse><Nfse>" + xml + "</Nfse></CompNfse></ListaNfse></ConsultarNfseResposta>";

                case EnumNFSeType.JoaoPessoa:

                    xml = xml.Replace("<nfse:Nfse versao=\"2.02\" xmlns:nfse=\"http://www.abrasf.org.br/nfse.xsd\">", "");
                    xml = xml.Replace("</nfse:Nfse>", "");

                    return "<nfse:ConsultarNfseServicoPrestadoResposta xmlns:dsig=\"http://www.w3.org/2000/09/xmldsig#\" xmlns:nfse=\"http://www.abrasf.org.br/nfse.xsd\"><nfse:ListaNfse><nfse:CompNfse><nfse:Nfse versao=\"2.02\">" + xml + "</nfse:Nfse></nfse:CompNfse></nfse:ListaNfse></nfse:ConsultarNfseServicoPrestadoResposta>";

                case EnumNFSeType.IssNet:

                    // No Nfse tags are removed here; the inner XML goes straight under CompNfse.
                    return "<ConsultarNfseResposta xmlns:tc=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_complexos.xsd\" xmlns:ts=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/tipos_simples.xsd\" xmlns=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_rps_resposta.xsd\"><CompNfse>" + xml + "</CompNfse></ConsultarNfseResposta>";

                case EnumNFSeType.TiPlan:

                    // The namespaced Nfse opening tag is rewritten to a bare one, so it takes the
                    // envelope's default namespace.
                    xml = xml.Replace("<Nfse xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\">", "<Nfse>");

                    return "<ConsultarNfseResposta xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd\"><CompNfse>" + xml + "</CompNfse></ConsultarNfseResposta>";

                case EnumNFSeType.Curitiba:

                    xml = xml.Replace("<Nfse xmlns=\"http://www.e-governeapps2.com.br/\">", "<Nfse>");

                    return "<ArrayOfTcCompNfse xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><tcCompNfse>" + xml + "</tcCompNfse></ArrayOfTcCompNfse>";

                case EnumNFSeType.TINUS:

                    return "<ConsultarNfseResposta xmlns=\"http://www.tinus.com.br\"><ListaNfse><CompNfse>" + xml + "</CompNfse></ListaNfse></ConsultarNfseResposta>";

                case EnumNFSeType.Memory:

                    // Memory and BLUMENAU share this notas/item wrapper, the form GetXmlMemoryNfse
                    // can read again through its item fallback.
                    return "<notas><item>" + xml + "</item></notas>";

                case EnumNFSeType.Elotech:

                    xml = xml.Replace("<InfNfse xmlns=\"http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd\">", "<InfNfse>");

                    return "<CompNfse xmlns=\"http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd\"><Nfse>" + xml + "</Nfse></CompNfse>";

                case EnumNFSeType.BLUMENAU:

                    return "<notas><item>" + xml + "</item></notas>";

                // Types without a case, such as PRONIM, give an empty Xml.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reads both '.' and ',' as the decimal separator and parses with the invariant culture.
        /// For "150.75" or "150,75" this gives 150.75 whatever the thread culture. An empty string
        /// throws FormatException.
        /// </summary>
        private static double ConvertValueNfse(string value)
        {
            // A thousands separator breaks the parse: '1.234,56' becomes '1.234.56', which throws
            // FormatException.
            return Convert.ToDouble(value.Replace(",", "."), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses a note number, dropping leading characters from long values. Text of up to 11
        /// characters is converted whole. Longer text loses its first 4 characters, or its first 5
        /// when it is exactly 15 long. Example: '201900000045' (12 characters) gives '00000045' and
        /// then 45. A 15-character value keeps its last 10 characters, which throws
        /// OverflowException above 2147483647.
        /// </summary>
        private int ConvertNumberNFSe(string numberNode)
        {
            var pos = 4;

            if (numberNode.Length > 11)
            {
                if (numberNode.Length == 15)
                {
                    pos = 5;
                }

                return Convert.ToInt32(numberNode.Substring(pos, numberNode.Length - pos));
            }

            return Convert.ToInt32(numberNode);
        }

        /// <summary>
        /// Keeps only the characters for which Char.IsDigit is true. Null or empty input returns an
        /// empty string.
        /// </summary>
        private static string EnsureNumericOnly(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            var sb = new StringBuilder();

            foreach (var c in str)
            {
                if (Char.IsDigit(c))
                    sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Left-pads with zeros to 14 characters when the text is longer than 11: '123456789012'
        /// becomes '00123456789012'. Text of 11 characters or fewer is returned unchanged. PadLeft
        /// never cuts text that is already 14 or longer.
        /// </summary>
        private string FormatPadCnpj(string cnpj)
        {
            if (cnpj.Length > 11)
            {
                return cnpj.PadLeft(14, '0');
            }

            return cnpj;
        }

        /// <summary>
        /// Copies an element tree using only local names, so every namespace and prefix is dropped.
        /// Attributes are not copied. An element with child elements keeps only those children, so
        /// text between them is lost; a leaf keeps its Value.
        /// </summary>
        private static XElement StripNs(XElement root)
        {
            return new XElement(
                root.Name.LocalName,
                root.HasElements ? root.Elements().Select(el => StripNs(el)) : (Object)root.Value
            );
        }

        #region FindSingleXml

        /// <summary>
        /// Detects the layout of a single note from its text and sends it to the matching reader.
        /// The tests run in a fixed order and the first one that passes wins, so earlier, broader
        /// tests take precedence over later, narrower ones. When no test passes, a new empty NFSe
        /// is returned. The Blumenau branch returns null when no note is read.
        /// </summary>
        public static NFSe GetNFSe(string xml, ref string status)
        {
            // Every bare '&' becomes 'e' before any detection or parsing, so it cannot stop
            // LoadXml. Entity references such as "&amp;" are kept.
            xml = Regex.Replace(xml, "&(?!(?:amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)", "e");

            var nfse = new NFSe();
            status = string.Empty;

            // IsNFSePaulistana parses the text, so input that is not well-formed inside a root
            // element throws here, before any other test runs.
            if (IsNFSePaulistana(xml))
            {
                nfse = GetSingleXmlPaulistaNFSe(xml, out status);
            }

            else if (IsNFSeBetha(xml))
            {
                // IsNFSeBetha also accepts a bare ConsultarNfseServicoPrestadoResposta opening
                // tag, so such text stops here before the later tests.
                nfse = GetSingleXmlBethaNFSe(xml, out status);
            }
            else if (IsNFSeSimpliss(xml))
            {
                nfse = GetSingleXmlSimpliss(xml, out status);
            }
            else if (IsNFSeElotech(xml))
            {
                // IsNFSeElotech runs before IsNFSeGovDigital and IsNFSeAbrasf, so its two CompNfse
                // forms with nfse.xsd declarations go here.
                nfse = GetXmlElotecNfse(xml, out status);
            }
            else if (IsNFSePortalFacil(xml))
            {
                nfse = GetSingleXmlPortalFacilNFSe(xml, out status);
            }
            else if (IsNFSeGovDigital(xml))
            {
                // Text containing 'ns2' and the nfse.xsd URI comes here even when it would also
                // pass IsNFSeAbrasf.
                nfse = GetSingleXmlGovDigitalNFSe(xml, out status);
            }
            else if (IsNFSeGinfes(xml))
            {
                nfse = GetSingleXmlGinfesNFSe(xml, out status);
            }
            else if (IsNFSeJoaoPessoa(xml))
            {
                nfse = GetSingleXmlJoaoPessoaNFSe(xml, out status);
            }
            else if (IsNFSeIssNetV2(xml))
            {
                nfse = GetSingleXmlIssNetNfseV2(xml, out status);
            }
            else if (IsNFSeTinus(xml))
            {
                // Tinus text uses the same reader as the Abrasf layouts. That reader keeps the
                // original text as Xml when it contains 'tinus'.
                nfse = GetSingleXmlAbrasfNFSe(xml, out status);
            }
            else if (IsNFSeCuritiba(xml))
            {
                nfse = GetSingleXmlCuritibaNFSe(xml, out status);
            }
            else if (IsNFSeAbrasf(xml))
            {
                nfse = GetSingleXmlAbrasfNFSe(xml, out status);
            }
            else if (IsNFSeGoiania(xml))
            {
                nfse = GetSingleXmlGoianiaNFSe(xml, out status);
            }
            else if (IsNFSeSigCorp(xml))
            {
                nfse = GetSingleXmlSigCorpNfse(xml, out status);
            }
            else if (IsNFSeIssNet(xml))
            {
                nfse = GetSingleXmlIssNetNfse(xml, out status);
            }
            else if (IsNFSeMemory(xml))
            {
                // GetXmlMemoryNfse is an instance method, so it is called on the empty NFSe
                // created above. Its single record then replaces that object.
                var memoryList = nfse.GetXmlMemoryNfse(xml, string.Empty, out status);
                nfse = (NFSe)memoryList.FirstOrDefault();
            }
            else if (IsNFSeBlumenau(xml))
            {
                // The municipal namespace URI is removed from the text first so the no-namespace
                // queries of GetXmlBlumenau match. FirstOrDefault gives null when no note is read.
                var blumenauList = nfse.GetXmlBlumenau(xml.Replace("http://nfse.blumenau.sc.gov.br", ""), out status);
                nfse = (NFSe)blumenauList.FirstOrDefault();
            }
            else if (IsNFSeAbaco(xml))
            {
                // Text that reaches this test with a bare <CompNfse> tag is read by the Ginfes
                // single reader.
                nfse = GetSingleXmlGinfesNFSe(xml, out status);
            }
            return nfse;
        }

        /// <summary>
        /// True when any NFe element without a namespace exists anywhere in the text. The rooting
        /// wrapper lets several top-level elements parse.
        /// </summary>
        private static bool IsNFSePaulistana(string xml)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            if (doc.DocumentElement.SelectSingleNode("//NFe") != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Plain substring tests, anywhere in the text. The shorter URI is a prefix of the nfse.xsd
        /// one, so text containing the nfse.xsd URI already passes at the second test.
        /// </summary>
        private static bool IsNFSeAbrasf(string xml)
        {
            if (xml.Contains("http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd") ||
                xml.Contains("http://www.abrasf.org.br/nfse") || xml.Contains("<ConsultarNfseResposta>") ||
                xml.Contains("http://www.abrasf.org.br/nfse.xsd"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the exact opening-tag text, attribute included. Extra whitespace or another
        /// attribute breaks the match.
        /// </summary>
        private static bool IsNFSeSimpliss(string xml)
        {
            if (xml.Contains("<Nfse xmlns=\"http://www.sistema.com.br/Nfse/arquivos/nfse_3.xsd\">"))
            {
                return true;
            }

            return false;
        }

        private static bool IsNFSeTinus(string xml)
        {
            if (xml.Contains("<Nfse xmlns=\"http://www2.tinus.com.br\">"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both substrings may appear anywhere, values included. The test runs after the Betha and
        /// Elotech tests in GetNFSe.
        /// </summary>
        private static bool IsNFSeGovDigital(string xml)
        {
            if (xml.Contains("ns2") && xml.Contains("http://www.abrasf.org.br/nfse.xsd"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes on the namespace URI anywhere in the text, or on a bare
        /// ConsultarNfseServicoPrestadoResposta opening tag.
        /// </summary>
        private static bool IsNFSeBetha(string xml)
        {
            if (xml.Contains("http://www.betha.com.br/e-nota-contribuinte-ws"))
            {
                return true;
            }
            else if (xml.Contains("<ConsultarNfseServicoPrestadoResposta>"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on the namespace URI or on either of two exact CompNfse opening-tag texts.
        /// </summary>
        private static bool IsNFSeElotech(string xml)
        {
            if (xml.Contains("http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd"))
            {
                return true;
            }
            else if (xml.Contains("<CompNfse xmlns:ns2=\"http://www.abrasf.org.br/nfse.xsd\">"))
            {
                return true;
            }
            else if (xml.Contains("<CompNfse xmlns=\"http://www.abrasf.org.br/nfse.xsd\""))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes on any bare &lt;CompNfse&gt; opening tag. It is the last test in GetNFSe, so it
        /// decides only when all the others failed.
        /// </summary>
        private static bool IsNFSeAbaco(string xml)
        {
            if (xml.Contains("<CompNfse>"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on either municipal schema URI, the same two that GetSingleXmlPortalFacilNFSe
        /// tries.
        /// </summary>
        private static bool IsNFSePortalFacil(string xml)
        {
            if (xml.Contains("http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd") ||
                xml.Contains("http://nfe.ipatinga.mg.gov.br/nfseserv/schema/nfse_v01.xsd"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes when either URI text appears anywhere in the input.
        /// </summary>
        private static bool IsNFSeGinfes(string xml)
        {
            if (xml.Contains("http://www.ginfes.com.br") || xml.Contains("http://nfe.sjp.pr.gov.br"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes only on this exact root opening tag with both declarations in this order.
        /// </summary>
        private static bool IsNFSeJoaoPessoa(string xml)
        {
            if (xml.Contains("nfse:ConsultarNfseServicoPrestadoResposta xmlns:dsig=\"http://www.w3.org/2000/09/xmldsig#\" xmlns:nfse=\"http://www.abrasf.org.br/nfse.xsd\">"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on either of two exact opening tags, for a whole array or for a single element.
        /// </summary>
        private static bool IsNFSeCuritiba(string xml)
        {
            if (xml.Contains("<ArrayOfTcCompNfse xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"))
            {
                return true;
            }
            else if (xml.Contains("<tcCompNfse xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on the same namespaced Nfse opening tag that the Curitiba envelope rewrites.
        /// GetNFSe tests it before IsNFSeCuritiba.
        /// </summary>
        private static bool IsNFSeIssNetV2(string xml)
        {
            if (xml.Contains("<Nfse xmlns=\"http://www.e-governeapps2.com.br/\">"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on any of four exact opening-tag texts. The last one includes its full
        /// schemaLocation attribute, so any variation there fails the test.
        /// </summary>
        private static bool IsNFSeSigCorp(string xml)
        {
            if (xml.Contains("<DadosNota xsi:type=\"tns:tcDadosNota\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">") ||
                xml.Contains("<tcDadosNota xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">")
                || xml.Contains("<ns1:ConsultarNotaPrestadorResponse xmlns:ns1=\"urn:sigiss_ws\">") ||
                xml.Contains("<EspelhoNfse xmlns=\"http://iss.londrina.pr.gov.br/nfse/xmlschema/v1_03\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://iss.londrina.pr.gov.br/nfse/xmlschema/v1_03 https://iss.londrina.pr.gov.br/ws/schemas/nfse-londrina-schema-v1_03.xsd\" VersaoSchema=\"1.03\">"))
            {
                return true;
            }

            return false;
        }

        private static bool IsNFSeGoiania(string xml)
        {
            if (xml.Contains("http://nfse.goiania.go.gov.br/xsd/nfse_gyn_v02.xsd"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on the default namespace declaration used by GetSingleXmlIssNetNfse.
        /// </summary>
        private static bool IsNFSeIssNet(string xml)
        {
            if (xml.Contains("xmlns=\"http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_rps_resposta.xsd\""))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes on a bare &lt;notas&gt; opening tag, the wrapper written for EnumNFSeType.Memory.
        /// </summary>
        private static bool IsNFSeMemory(string xml)
        {
            if (xml.Contains("<notas>"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes when the municipal URI appears anywhere in the text.
        /// </summary>
        private static bool IsNFSeBlumenau(string xml)
        {
            if (xml.Contains("http://nfse.blumenau.sc.gov.br"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the first NFe element. A provider or taker block without CNPJ or CPF leaves the
        /// document empty instead of skipping the note. The id keeps only letters, digits and
        /// spaces and is copied to XmlKey.
        /// </summary>
        private static NFSe GetSingleXmlPaulistaNFSe(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };

            doc.LoadXml("<rooting>" + xml + "</rooting>");

            // Only the first NFe in document order is read, even when the text holds several.
            var nfse = doc.DocumentElement.SelectSingleNode("//NFe");

            var xmlLoad = new NFSe();
            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(nfse, "NumeroNFe"));
            var nfseCod = BuscaXmlTagValue(nfse, "CodigoVerificacao");

            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(nfse, "DataEmissaoNFe"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(nfse, "ValorServicos"));


            var cpfcnpjPrestador = BuscaXml(nfse, "CPFCNPJPrestador");

            var cnpjPrestador = string.Empty;

            if (cpfcnpjPrestador != null)
            {
                var cpfcnpj = BuscaXml(cpfcnpjPrestador, "CNPJ");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(cpfcnpjPrestador, "CPF");


                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                // The name is searched for as RazaoSocialPrestador anywhere in the note.
                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(nfse, "RazaoSocialPrestador");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var cpfcnpjTomador = BuscaXml(nfse, "CPFCNPJTomador");

            var cnpjTomador = string.Empty;

            if (cpfcnpjTomador != null)
            {
                var cpfcnpj = BuscaXml(cpfcnpjTomador, "CNPJ");
                if (cpfcnpj != null)
                    cnpjTomador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(cpfcnpjTomador, "CPF");

                    if (cpfcnpj != null)
                        cnpjTomador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(nfse, "RazaoSocialTomador");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTomador = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTomador;

            // Example: code 'AB-12.3', number 45 and provider '12.345.678/0001-90' give
            // 'AB1234512345678000190'.
            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlKey = xmlLoad.InfNFeID;


            xmlLoad.XmlType = EnumXmlType.NFSe;
            // The note is rewrapped the same way as in GetXmlPaulistaNfse.
            xmlLoad.Xml = ReturnXmlAddCabecalho(nfse.InnerXml, string.Empty, EnumNFSeType.Paulistana);

            return xmlLoad;
        }

        /// <summary>
        /// Finds one Nfse through a chain of namespace attempts, then InfNfse under the Nfse prefix
        /// with two more URIs. Each attempt runs only when the one before found nothing. If every
        /// attempt fails, elemList is null and the first field read throws NullReferenceException.
        /// </summary>
        private static NFSe GetSingleXmlAbrasfNFSe(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd");

            var elemList = doc.SelectSingleNode("//ConsultarNfseResposta:Nfse", ns);

            if (elemList == null)
            {
                // Each retry rebinds the same prefix, replacing the URI set before.
                ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/nfse.xsd");
                elemList = doc.SelectSingleNode("//ConsultarNfseResposta:Nfse", ns);
            }

            if (elemList == null)
            {
                ns.AddNamespace("ConsultarNfseResposta", "http://www.abrasf.org.br/nfse");
                elemList = doc.SelectSingleNode("//ConsultarNfseResposta:Nfse", ns);
            }

            if (elemList == null)
            {
                // The empty URI aims the query at Nfse elements with no namespace.
                ns.AddNamespace("ConsultarNfseResposta", "");
                elemList = doc.SelectSingleNode("//ConsultarNfseResposta:Nfse", ns);
            }

            if (elemList == null)
            {
                ns.AddNamespace("Nfse", "http://www.abrasf.org.br/nfse");
                elemList = doc.SelectSingleNode("//Nfse:InfNfse", ns);
            }

            if (elemList == null)
            {
                ns.AddNamespace("Nfse", "http://www2.tinus.com.br");
                elemList = doc.SelectSingleNode("//Nfse:InfNfse", ns);
            }

            if (elemList == null)
            {
                ns.AddNamespace("Nfse", "http://www2.tinus.com.br");
                elemList = doc.SelectSingleNode("//Nfse:InfNfse", ns);
            }

            var xmlLoad = new NFSe();

            // ConvertNumberNFSe is an instance method, so it is called on the record being filled.
            xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, "Numero"));

            var nfseCod = BuscaXmlTagValue(elemList, "CodigoVerificacao");

            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, "ValorServicos"));

            // PrestadorServico is tried before Prestador, and TomadorServico before Tomador below.
            var prestServ = BuscaXml(elemList, "PrestadorServico") ?? BuscaXml(elemList, "Prestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "TomadorServico") ?? BuscaXml(elemList, "Tomador");

            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            // The id keeps only letters, digits and spaces, so dashes in the code and punctuation
            // in the document are removed.
            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.XmlType = EnumXmlType.NFSe;
            // Text containing 'tinus' anywhere is stored unchanged. Everything else is rewrapped
            // in the default Abrasf envelope, since no municipality is passed.
            xmlLoad.Xml = xml.Contains("tinus") ? xml : ReturnXmlAddCabecalho(elemList.InnerXml, string.Empty, EnumNFSeType.Abrasf);

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first Nfse under the Oliveira namespace, then under the Ipatinga one when the
        /// first finds nothing. Field rules match GetSingleXmlAbrasfNFSe.
        /// </summary>
        private static NFSe GetSingleXmlPortalFacilNFSe(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("ConsultarNfseFaixaResposta", "http://nfseoliveira.portalfacil.com.br/nfseserv/schema/nfse_v202.xsd");

            var elemList = doc.SelectSingleNode("//ConsultarNfseFaixaResposta:Nfse", ns);

            if (elemList == null)
            {
                ns.AddNamespace("ConsultarNfseFaixaResposta", "http://nfe.ipatinga.mg.gov.br/nfseserv/schema/nfse_v01.xsd");
                elemList = doc.SelectSingleNode("//ConsultarNfseFaixaResposta:Nfse", ns);
            }

            var xmlLoad = new NFSe();

            // An Nfse not found under either URI leaves elemList null, and this read throws
            // NullReferenceException.
            xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, "Numero"));

            var nfseCod = BuscaXmlTagValue(elemList, "CodigoVerificacao");

            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, "ValorServicos"));

            var prestServ = BuscaXml(elemList, "PrestadorServico") ?? BuscaXml(elemList, "Prestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "TomadorServico") ?? BuscaXml(elemList, "Tomador");

            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.XmlType = EnumXmlType.NFSe;
            // The PortalFacil envelope uses one fixed namespace whichever URI matched above.
            xmlLoad.Xml = ReturnXmlAddCabecalho(elemList.InnerXml, string.Empty, EnumNFSeType.PortalFacil);

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first Nfse from the text wrapped in a rooting element, in the fixed namespace
        /// or with no namespace. The provider comes from PrestadorServico and the taker from
        /// Tomador.
        /// </summary>
        private static NFSe GetSingleXmlBethaNFSe(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://www.betha.com.br/e-nota-contribuinte-ws");

            var elemList = doc.SelectSingleNode("//ConsultarNfseServicoPrestadoResposta:Nfse ", ns);

            if (elemList == null)
            {
                // The second attempt binds the prefix to an empty URI.
                ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "");
                elemList = doc.SelectSingleNode("//ConsultarNfseServicoPrestadoResposta:Nfse ", ns);
            }

            var xmlLoad = new NFSe();

            xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, "Numero"));
            var nfseCod = BuscaXmlTagValue(elemList, "CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, "ValorServicos"));

            var prestServ = BuscaXml(elemList, "PrestadorServico");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "Tomador");

            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            // The Betha envelope writes a single versioned Nfse element back around the content.
            xmlLoad.Xml = ReturnXmlAddCabecalho(elemList.InnerXml, string.Empty, EnumNFSeType.Betha);

            return xmlLoad;
        }

        /// <summary>
        /// Tries three namespaces in turn for the first Nfse: the fixed one, none, then the
        /// nfse.xsd one. The provider comes from DadosPrestador. The input text is stored
        /// unchanged.
        /// </summary>
        private static NFSe GetXmlElotecNfse(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);


            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("CompNfse", "http://shad.elotech.com.br/schemas/iss/nfse_v1_2.xsd");

            var elemList = doc.SelectSingleNode("//CompNfse:Nfse ", ns);

            if (elemList == null)
            {
                ns.AddNamespace("CompNfse", "");
                elemList = doc.SelectSingleNode("//CompNfse:Nfse ", ns);
            }

            if (elemList == null)
            {
                ns.AddNamespace("CompNfse", "http://www.abrasf.org.br/nfse.xsd");
                elemList = doc.SelectSingleNode("//CompNfse:Nfse ", ns);
            }

            var xmlLoad = new NFSe();

            xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, "Numero"));
            var nfseCod = BuscaXmlTagValue(elemList, "CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, "ValorServicos"));

            // DadosPrestador is the provider block in this layout, as in GetXmlElotechNfse.
            var prestServ = BuscaXml(elemList, "DadosPrestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "Tomador");

            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// The "Tomado" response is queried when the text contains it, otherwise the "Prestado"
        /// response is queried.
        /// </summary>
        private static NFSe GetSingleXmlGovDigitalNFSe(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var ns = new XmlNamespaceManager(doc.NameTable);

            // A prefix is bound only for a response name that appears in the text, and the query
            // below uses the Tomado name when present. If the text contains neither name, the
            // Prestado prefix is unbound and SelectSingleNode throws.
            if (xml.Contains("ConsultarNfseServicoPrestadoResposta"))
            {
                ns.AddNamespace("ConsultarNfseServicoPrestadoResposta", "http://www.abrasf.org.br/nfse.xsd");
            }

            if (xml.Contains("ConsultarNfseServicoTomadoResposta"))
            {
                ns.AddNamespace("ConsultarNfseServicoTomadoResposta", "http://www.abrasf.org.br/nfse.xsd");
            }

            var elemList = doc.SelectSingleNode(xml.Contains("ConsultarNfseServicoTomadoResposta") ? "//ConsultarNfseServicoTomadoResposta:Nfse " : "//ConsultarNfseServicoPrestadoResposta:Nfse ", ns);

            var xmlLoad = new NFSe();

            // When no Nfse is found, the record is returned unfilled: NumNFe is 0, EmissionDate is
            // DateTime.MinValue and the string fields are null.
            if (elemList != null)
            {
                // The prefix is chosen from the inner XML the same way as in GetXmlGovDigitalNfse.
                var nsPrefix = elemList.InnerXml.Contains("ns2:Numero") ? "ns2:" : string.Empty;

                xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, $"{nsPrefix}Numero"));
                var nfseCod = BuscaXmlTagValue(elemList, $"{nsPrefix}CodigoVerificacao");
                xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, $"{nsPrefix}DataEmissao"));

                xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
                xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
                xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

                xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, $"{nsPrefix}ValorServicos"));

                var prestServ = BuscaXml(elemList, $"{nsPrefix}PrestadorServico");

                var cnpjPrestador = String.Empty;

                if (prestServ != null)
                {
                    var cpfcnpj = BuscaXml(prestServ, $"{nsPrefix}Cnpj");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(prestServ, $"{nsPrefix}Cpf");

                        if (cpfcnpj != null)
                            cnpjPrestador = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, $"{nsPrefix}RazaoSocial");
                    xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

                }

                xmlLoad.CnpjEmit = cnpjPrestador;

                var tomServ = BuscaXml(elemList, $"{nsPrefix}Tomador");

                var cnpjTom = String.Empty;

                if (tomServ != null)
                {
                    var cpfcnpj = BuscaXml(tomServ, $"{nsPrefix}Cnpj");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                    else
                    {
                        cpfcnpj = BuscaXml(tomServ, $"{nsPrefix}Cpf");

                        if (cpfcnpj != null)
                            cnpjTom = cpfcnpj.InnerText;
                    }

                    xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, $"{nsPrefix}RazaoSocial");
                    xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

                }
                else
                {
                    cnpjTom = "00000000000000";
                }

                xmlLoad.CnpjDest = cnpjTom;

                // The id keeps only letters, digits and spaces, as in the other single readers.
                xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

                xmlLoad.XmlType = EnumXmlType.NFSe;
                xmlLoad.XmlKey = xmlLoad.InfNFeID;
                xmlLoad.Xml = ReturnXmlAddCabecalho(elemList.InnerXml, string.Empty, EnumNFSeType.GovDigital);
            }

            return xmlLoad;
        }

        /// <summary>
        /// Detects the tag prefix from the raw text, then reads the first InfNfse with that
        /// qualified name under the rooting element. GetNFSe also sends its Abaco branch here. The
        /// input text is stored unchanged.
        /// </summary>
        private static NFSe GetSingleXmlGinfesNFSe(string xml, out string status)
        {
            status = string.Empty;

            var xmlLoad = new NFSe();

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var el = doc.DocumentElement;

            string nsPrefix = string.Empty;

            // Later tests overwrite earlier ones: ns4 first, then bare, then ns2. The ns2 test has
            // no closing '>', so it also matches a tag that has attributes.
            if (xml.Contains("<ns4:InfNfse>"))
            {
                nsPrefix = "ns4:";
            }

            if (xml.Contains("<InfNfse>"))
            {
                nsPrefix = "";
            }

            if (xml.Contains("<ns2:InfNfse"))
            {
                nsPrefix = "ns2:";
            }

            // If no InfNfse with that qualified name exists, elemList is null and the next read
            // throws NullReferenceException.
            var elemList = BuscaXml(el, $"{nsPrefix}InfNfse");

            xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, $"{nsPrefix}Numero"));
            var nfseCod = BuscaXmlTagValue(elemList, $"{nsPrefix}CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, $"{nsPrefix}DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, $"{nsPrefix}ValorServicos"));

            var prestServ = BuscaXml(elemList, $"{nsPrefix}PrestadorServico");
            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, $"{nsPrefix}Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, $"{nsPrefix}Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, $"{nsPrefix}RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            // The taker is read only from TomadorServico with the detected prefix. Otherwise
            // CnpjDest gets fourteen zeros.
            var tomServ = BuscaXml(elemList, $"{nsPrefix}TomadorServico");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, $"{nsPrefix}Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, $"{nsPrefix}Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, $"{nsPrefix}RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first nfse:InfNfse found under the rooting element, by literal 'nfse:' names,
        /// and stores the input text unchanged.
        /// </summary>
        private static NFSe GetSingleXmlJoaoPessoaNFSe(string xml, out string status)
        {
            var xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var infNfse = BuscaXml(doc.DocumentElement, "nfse:InfNfse");

            // Convert.ToInt32 is called directly, so an empty or oversized nfse:Numero throws.
            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(infNfse, "nfse:Numero"));
            var nfseCod = BuscaXmlTagValue(infNfse, "nfse:CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(infNfse, "nfse:DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(infNfse, "nfse:ValorServicos"));

            var prestServ = BuscaXml(infNfse, "nfse:PrestadorServico");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "nfse:Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "nfse:Cpf");
                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }


                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "nfse:RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(infNfse, "nfse:Tomador");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "nfse:Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "nfse:Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "nfse:RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;
            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Looks for tcCompNfse with the prefix bound to its URI, then to an empty URI. The taker
        /// comes from TomadorServico, or from Tomador when that is missing. The input text is
        /// stored unchanged.
        /// </summary>
        private static NFSe GetSingleXmlCuritibaNFSe(string xml, out string status)
        {
            var xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("tcCompNfse", "http://www.e-governeapps2.com.br/");

            var comp = doc.SelectSingleNode("//tcCompNfse", ns);

            if (comp == null)
            {
                ns.AddNamespace("tcCompNfse", "");
                comp = doc.SelectSingleNode("//tcCompNfse", ns);
            }

            // If both attempts fail, comp is null and this read throws NullReferenceException.
            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(comp, "Numero"));
            var nfseCod = BuscaXmlTagValue(comp, "CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(comp, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(comp, "ValorServicos"));

            var prestServ = BuscaXml(comp, "PrestadorServico");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(comp, "TomadorServico");

            if (tomServ == null)
            {
                tomServ = BuscaXml(comp, "Tomador");
            }

            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first InfNfse in the fixed namespace, with no fallback, and stores the input
        /// text unchanged.
        /// </summary>
        private static NFSe GetSingleXmlSimpliss(string xml, out string status)
        {
            var xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
            ns.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
            ns.AddNamespace("Nfse", "http://www.sistema.com.br/Nfse/arquivos/nfse_3.xsd");

            // A missing InfNfse leaves infNfse null, and the next read throws.
            var infNfse = doc.SelectSingleNode("//Nfse:InfNfse", ns);

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(infNfse, "Numero"));
            var nfseCod = BuscaXmlTagValue(infNfse, "CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(infNfse, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(infNfse, "ValorServicos"));

            var prestServ = BuscaXml(infNfse, "PrestadorServico");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(infNfse, "TomadorServico");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");
                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first InfNfse in the namespace the Curitiba envelope also handles, and wraps
        /// its inner XML with the Curitiba case of ReturnXmlAddCabecalho.
        /// </summary>
        private static NFSe GetSingleXmlIssNetNfseV2(string xml, out string status)
        {
            var xmlLoad = new NFSe();
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("Nfse", "http://www.e-governeapps2.com.br/");

            var infNfse = doc.SelectSingleNode("//Nfse:InfNfse", ns);

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(infNfse, "Numero"));
            var nfseCod = BuscaXmlTagValue(infNfse, "CodigoVerificacao");
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(infNfse, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(infNfse, "ValorServicos"));

            var prestServ = BuscaXml(infNfse, "PrestadorServico");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(infNfse, "TomadorServico");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xmlLoad.Xml = ReturnXmlAddCabecalho(infNfse.InnerXml, string.Empty, EnumNFSeType.Curitiba);

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first InfNfse in the Goiânia namespace. The provider comes from Prestador and
        /// the taker from Tomador. The input text is stored unchanged.
        /// </summary>
        private static NFSe GetSingleXmlGoianiaNFSe(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseRpsResposta", "http://nfse.goiania.go.gov.br/xsd/nfse_gyn_v02.xsd");

            var elemList = doc.SelectSingleNode("//ConsultarNfseRpsResposta:InfNfse", ns);

            var xmlLoad = new NFSe();

            // A missing InfNfse leaves elemList null, and this read throws NullReferenceException.
            xmlLoad.NumNFe = xmlLoad.ConvertNumberNFSe(BuscaXmlTagValue(elemList, "Numero"));
            var nfseCod = BuscaXmlTagValue(elemList, "CodigoVerificacao");

            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = ConvertValueNfse(BuscaXmlTagValue(elemList, "ValorServicos"));

            var prestServ = BuscaXml(elemList, "Prestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjPrestador = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "Tomador");

            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "Cnpj");
                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "Cpf");

                    if (cpfcnpj != null)
                        cnpjTom = cpfcnpj.InnerText;
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ, "RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            xmlLoad.InfNFeID = Regex.Replace(nfseCod + xmlLoad.NumNFe + cnpjPrestador, "[^A-Za-z0-9 ]", "");

            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Tries three shapes in order: ConsultarNotaPrestadorResponse, then the Londrina
        /// EspelhoNfse inside a try block, then DadosNota. Only the EspelhoNfse path reads a
        /// provider document. The other path writes fourteen zeros to CnpjEmit and builds the id
        /// from the taker document.
        /// </summary>
        private static NFSe GetSingleXmlSigCorpNfse(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml("<rooting>" + xml + "</rooting>");

            var el = doc.DocumentElement;
            // The query is unprefixed, so it matches this element only when it has no namespace.
            var doc2 = el.SelectSingleNode("//ConsultarNotaPrestadorResponse");

            if (doc2 == null)
            {
                // Any exception in this block, such as the one raised when no EspelhoNfse exists,
                // is caught and ignored. Processing then continues below with doc2 as it was left.
                try
                {
                    var ns2 = new XmlNamespaceManager(doc.NameTable);
                    ns2.AddNamespace("XMLSchema", "http://www.w3.org/2001/XMLSchema");
                    ns2.AddNamespace("XMLSchema-instance", "http://www.w3.org/2001/XMLSchema-instance");
                    ns2.AddNamespace("EspelhoNfse", "http://iss.londrina.pr.gov.br/nfse/xmlschema/v1_03");

                    doc2 = el.SelectSingleNode("//EspelhoNfse:EspelhoNfse", ns2);

                    var xmlLoad1 = new NFSe();

                    xmlLoad1.NumNFe = Convert.ToInt32(BuscaXmlTagValue(doc2, "Numero"));
                    xmlLoad1.CodVerify = BuscaXmlTagValue(doc2, "CodigoVerificacao").Replace("-", "");
                    xmlLoad1.EmissionDate = DateTimeNfse(BuscaXmlTagValue(doc2, "DataEmissao"));

                    xmlLoad1.YearEmission = xmlLoad1.EmissionDate.Year;
                    xmlLoad1.MonthEmission = xmlLoad1.EmissionDate.Month;
                    xmlLoad1.DayEmission = xmlLoad1.EmissionDate.Day;

                    if (!string.IsNullOrEmpty(BuscaXmlTagValue(doc2, "ValorServicos")))
                    {
                        xmlLoad1.Value = Convert.ToDouble(BuscaXmlTagValue(doc2, "ValorServicos"));
                    }

                    xmlLoad1.CnpjEmit = BuscaXmlTagValue(doc2, "PrestadorCnpj") ?? "00000000000000";
                    xmlLoad1.FantasyNameEmit = BuscaXmlTagValue(doc2, "PrestadorRazaoSocial");
                    xmlLoad1.CompanyNameEmit = BuscaXmlTagValue(doc2, "PrestadorRazaoSocial");

                    xmlLoad1.FantasyNameDest = BuscaXmlTagValue(doc2, "TomadorRazaoSocial");
                    xmlLoad1.CompanyNameDest = BuscaXmlTagValue(doc2, "TomadorRazaoSocial");
                    xmlLoad1.CnpjDest = BuscaXmlTagValue(doc2, "TomadorCpfCnpj");

                    // Id example: code 'Q7', number 12 and PrestadorCnpj '12345678000190' give
                    // 'Q71212345678000190'.
                    xmlLoad1.InfNFeID = xmlLoad1.CodVerify + xmlLoad1.NumNFe + xmlLoad1.CnpjEmit;

                    xmlLoad1.XmlType = EnumXmlType.NFSe;
                    xmlLoad1.XmlKey = xmlLoad1.InfNFeID;
                    xmlLoad1.Xml = doc2.OuterXml;

                    return xmlLoad1;
                }
                catch (Exception)
                {
                }
            }

            if (doc2 == null)
            {
                // DadosNota is also read as an unprefixed name, so it must have no namespace.
                doc2 = el.SelectSingleNode("//DadosNota");
            }

            var xmlLoad = new NFSe();

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(doc2, "nota"));
            var cod = BuscaXmlTagValue(doc2, "autenticidade").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(doc2, "dt_conversao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = Convert.ToDouble(BuscaXmlTagValue(doc2, "valor"));

            xmlLoad.CnpjEmit = "00000000000000";
            xmlLoad.FantasyNameEmit = BuscaXmlTagValue(doc2, "prestador_razao");
            xmlLoad.CompanyNameEmit = BuscaXmlTagValue(doc2, "prestador_razao");

            xmlLoad.FantasyNameDest = BuscaXmlTagValue(doc2, "razao_tomador");
            xmlLoad.CompanyNameDest = BuscaXmlTagValue(doc2, "razao_tomador");
            xmlLoad.CnpjDest = BuscaXmlTagValue(doc2, "cnpj_tomador");

            // Id example: code 'K9', number 3 and taker '98765432000110' give 'K9398765432000110'.
            xmlLoad.InfNFeID = cod + xmlLoad.NumNFe + xmlLoad.CnpjDest;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = doc2.OuterXml;

            return xmlLoad;
        }

        /// <summary>
        /// Reads the first CompNfse in the fixed namespace by literal 'tc:' names. The id is code
        /// plus number only, with no document and no character cleaning, and is copied to XmlKey.
        /// </summary>
        private static NFSe GetSingleXmlIssNetNfse(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseResposta", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_rps_resposta.xsd");

            // A missing CompNfse leaves elemList null, and the next read throws
            // NullReferenceException.
            var elemList = doc.SelectSingleNode("//ConsultarNfseResposta:CompNfse", ns);

            var xmlLoad = new NFSe();

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(elemList, "tc:Numero"));
            var cod = BuscaXmlTagValue(elemList, "tc:CodigoVerificacao").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "tc:DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = Convert.ToDouble(BuscaXmlTagValue(elemList, "tc:ValorServicos"));

            var prestServ = BuscaXml(elemList, "tc:IdentificacaoPrestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "tc:Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "tc:Cpf");
                    cnpjPrestador = cpfcnpj?.InnerText ?? "00000000000000";
                }

                // Unlike GetXmlIssNet, the provider name is searched only inside
                // IdentificacaoPrestador.
                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "tc:RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "tc:IdentificacaoTomador");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "tc:Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "tc:Cpf");
                    cnpjTom = cpfcnpj?.InnerText ?? "00000000000000";
                }

                // The taker name is searched from the parent of IdentificacaoTomador, so a
                // tc:RazaoSocial beside it is found.
                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ.ParentNode, "tc:RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            // Example: CodVerify 'ABC123' and number 42 give 'ABC12342'.
            xmlLoad.InfNFeID = xmlLoad.CodVerify + xmlLoad.NumNFe;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }

        /// <summary>
        /// Uses the same steps, namespace and 'tc:' names as GetSingleXmlIssNetNfse, and produces
        /// the same fields and id shape.
        /// </summary>
        private static NFSe GetSingleXmlBlumenauNfse(string xml, out string status)
        {
            status = string.Empty;

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ConsultarNfseResposta", "http://www.issnetonline.com.br/webserviceabrasf/vsd/servico_consultar_nfse_rps_resposta.xsd");

            var elemList = doc.SelectSingleNode("//ConsultarNfseResposta:CompNfse", ns);

            var xmlLoad = new NFSe();

            xmlLoad.NumNFe = Convert.ToInt32(BuscaXmlTagValue(elemList, "tc:Numero"));
            var cod = BuscaXmlTagValue(elemList, "tc:CodigoVerificacao").Replace("-", "");
            xmlLoad.CodVerify = cod;
            xmlLoad.EmissionDate = DateTimeNfse(BuscaXmlTagValue(elemList, "tc:DataEmissao"));

            xmlLoad.YearEmission = xmlLoad.EmissionDate.Year;
            xmlLoad.MonthEmission = xmlLoad.EmissionDate.Month;
            xmlLoad.DayEmission = xmlLoad.EmissionDate.Day;

            xmlLoad.Value = Convert.ToDouble(BuscaXmlTagValue(elemList, "tc:ValorServicos"));

            var prestServ = BuscaXml(elemList, "tc:IdentificacaoPrestador");

            var cnpjPrestador = String.Empty;

            if (prestServ != null)
            {
                var cpfcnpj = BuscaXml(prestServ, "tc:Cnpj");

                if (cpfcnpj != null)
                    cnpjPrestador = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(prestServ, "tc:Cpf");
                    cnpjPrestador = cpfcnpj?.InnerText ?? "00000000000000";
                }

                xmlLoad.FantasyNameEmit = BuscaXmlTagValue(prestServ, "tc:RazaoSocial");
                xmlLoad.CompanyNameEmit = xmlLoad.FantasyNameEmit;

            }

            xmlLoad.CnpjEmit = cnpjPrestador;

            var tomServ = BuscaXml(elemList, "tc:IdentificacaoTomador");
            var cnpjTom = String.Empty;

            if (tomServ != null)
            {
                var cpfcnpj = BuscaXml(tomServ, "tc:Cnpj");

                if (cpfcnpj != null)
                    cnpjTom = cpfcnpj.InnerText;
                else
                {
                    cpfcnpj = BuscaXml(tomServ, "tc:Cpf");
                    cnpjTom = cpfcnpj?.InnerText ?? "00000000000000";
                }

                xmlLoad.FantasyNameDest = BuscaXmlTagValue(tomServ.ParentNode, "tc:RazaoSocial");
                xmlLoad.CompanyNameDest = xmlLoad.FantasyNameDest;

            }
            else
            {
                cnpjTom = "00000000000000";
            }

            xmlLoad.CnpjDest = cnpjTom;

            // As in GetSingleXmlIssNetNfse, the id has no document part and is copied to XmlKey.
            xmlLoad.InfNFeID = xmlLoad.CodVerify + xmlLoad.NumNFe;

            xmlLoad.XmlType = EnumXmlType.NFSe;
            xmlLoad.XmlKey = xmlLoad.InfNFeID;
            xmlLoad.Xml = xml;

            return xmlLoad;
        }
        #endregion
    }
}
