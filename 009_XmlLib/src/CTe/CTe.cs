/*
 * Parses CT-e transport documents and their event documents from XML into a `CTe` object that is
 * stored through MongoDB's BSON mapping. `GetCTe` wraps the raw text in one root element, queries
 * it with namespaced XPath and fills the identity, date, party and status fields in a fixed order.
 * On each fatal check it returns null and leaves a message in `status`. `GetEventCte` reads an
 * event document that is already loaded and sets the event id, type and `Events` entry.
 * `GettingTomadorCNPJ` and `StatusEventName` are the helpers those two parse paths share.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using XmlLib.Fazenda.Manifestation;

namespace XmlLib.CTe
{
    /// <summary>
    /// Implements `IXmlMongoDB`, so callers can handle parsed documents and events through the
    /// interface. Properties marked `BsonIgnore` exist only in memory and are never written to the
    /// database.
    /// </summary>
    public class CTe : IXmlMongoDB
    {
        /// <summary>
        /// Acts as the Mongo document id. `GetCTe` sets it from the `infCte` `Id` attribute, and
        /// `GetEventCte` sets it from `chCTe`, so a document and its events share the same key.
        /// </summary>
        [BsonId]
        public string InfCTeID { get; set; }
        public string ClientCnpj { get; set; }
        /// <summary>
        /// Holds the recipient's CNPJ, or else the CPF. It holds "EXTERIOR" when the recipient's UF
        /// is "EX", and "Sem Destinatário" when the `dest` element has neither an id nor a UF.
        /// </summary>
        public string CnpjDest { get; set; }
        public string CnpjEmit { get; set; }  
        /// <summary>
        /// Day, year and month below are copied from this value at the same step, so they always
        /// agree after a successful `GetCTe`.
        /// </summary>
        public DateTime EmissionDate { get; set; }
        public int DayEmission { get; set; }
        public int YearEmission { get; set; }
        public int MonthEmission { get; set; }
        /// <summary>
        /// Taken first from `infDoc` and then from `rem`. It stays null when neither has a `chave`.
        /// </summary>
        public string InfNFeID { get; set; }   
        public DateTime UploadDate { get; set; }  
        public string XmlKey { get; set; }      

        public string CompanyNameDest { get; set; }
        public string CompanyNameEmit { get; set; }
        public string FantasyNameDest { get; set; }
        public string FantasyNameEmit { get; set; }  
        /// <summary>
        /// Only `GetEventCte` fills this, with a single "type-eventId" entry.
        /// </summary>
        public string[] Events { get; set; }
        public string[] Tags { get; set; }

        public string CodVerify { get; set; }

        /// <summary>
        /// Identifies the payer, resolved through `GettingTomadorCNPJ` from the role code or the
        /// `toma4`/`toma04` block.
        /// </summary>
        public string CnpjTom { get; set; }
        /// <summary>
        /// Falls back to a string of fourteen zeros when `rem` has no CNPJ or CPF, or when the
        /// value is empty.
        /// </summary>
        public string CnpjRem { get; set; }

        /// <summary>
        /// Read from `protCTe`/`cStat` when the document carries a protocol. `GetEventCte` forces
        /// 101 for cancellation events.
        /// </summary>
        public int CStatus { get; set; }
        public string StatusMotif { get; set; }

        /// <summary>
        /// These three event fields are filled only by `GetEventCte` and are never persisted.
        /// </summary>
        [BsonIgnore]
        public string InfEventID { get; set; }
        [BsonIgnore]
        public string TypeEvent { get; set; }
        [BsonIgnore]
        public EnumTypeOfManifestation EventType { get; set; }

        public EnumXmlType XmlType { get; set; }

        /// <summary>
        /// Returns null on an invalid `infCte`, emission date, issuer CNPJ or recipient, with the
        /// reason in `status`. `status` is cleared first, so an empty value means success.
        /// Malformed XML makes `LoadXml` throw `XmlException`, which is not caught here.
        /// </summary>
        public static IXmlMongoDB GetCTe(string xml, ref string status)
        {
            status = string.Empty;

            var newCTe = new CTe();

            var xmlDoc = new XmlDocument();

            // Wrapping the input in an extra element gives the document a single root, so the
            // descendant (`//`) queries below can search the whole input.
            xmlDoc.LoadXml(string.Concat("<rooting>" + Helper.XmlHelper.RemoveDeclaration(xml) + "</rooting>"));

            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            // Every query uses the `cte` prefix, so elements outside the CT-e namespace never
            // match.
            ns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

            // A `chave` under `infDoc` takes priority over one under `rem`.
            var nfe = xmlDoc.SelectSingleNode("//cte:infDoc//cte:infNFe//cte:chave", ns);
            if (nfe == null)
            {
                nfe = xmlDoc.SelectSingleNode("//cte:rem//cte:infNFe//cte:chave", ns);
                if (nfe != null)
                {
                    newCTe.InfNFeID = nfe.InnerText;
                }
            }
            else
            {
                newCTe.InfNFeID = nfe.InnerText;
            }

            var infCTeId = xmlDoc.SelectSingleNode("//cte:infCte", ns);
            if (infCTeId == null)
            {
                status = "CTe: ID da CT-e inválida";
                return null;
            }

            // `Replace` removes every occurrence of "CTe", not only a prefix. For example,
            // "CTe123" becomes "123".
            newCTe.InfCTeID = infCTeId.Attributes["Id"].InnerText.Replace("CTe", string.Empty);

            // Tries the date-only `dEmi` first, then the date-time `dhEmi`.
            var dEmi = xmlDoc.SelectSingleNode("//cte:ide//cte:dEmi", ns);
            if (dEmi == null)
            {
                dEmi = xmlDoc.SelectSingleNode("//cte:ide//cte:dhEmi", ns);
                if (dEmi == null)
                {
                    status = "CTe: Data de Emissão inválida";
                    return null;
                }
            }

            DateTime emissionDate = DateTime.MinValue;

            // Keeps only the first ten characters, so a value with a time and an offset is cut
            // down to its "yyyy-MM-dd" part. Shorter text is used whole so `Substring` cannot run
            // past the end.
            var count = 10;
            if (dEmi.InnerText.Length < 10)
            {
                count = dEmi.InnerText.Length;
            }

            // `TryParse` uses the current culture. A value that fails to parse rejects the whole
            // document.
            if (DateTime.TryParse(dEmi.InnerText.Substring(0, count), out emissionDate))
            {
                newCTe.EmissionDate = emissionDate;
                newCTe.YearEmission = newCTe.EmissionDate.Year;
                newCTe.MonthEmission = newCTe.EmissionDate.Month;
                newCTe.DayEmission = newCTe.EmissionDate.Day;
            }
            else
            {
                status = "CTe: Data de Emissão inválida";
                return null;
            }

            // Only a CNPJ is accepted for the issuer, so an issuer identified by CPF fails here.
            var cnpjEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:CNPJ", ns);
            if (cnpjEmit == null)
            {
                status = "CTe: CNPJ Emitente inválido";
                return null;
            }

            var emit = cnpjEmit.InnerText;

            // The fallback chain is CNPJ, then CPF, then the UF check. Only a UF other than "EX"
            // is fatal.
            var cnpjDest = xmlDoc.SelectSingleNode("//cte:dest//cte:CNPJ", ns);
            var dest = string.Empty;
            if (cnpjDest == null)
            {
                var cpfDest = xmlDoc.SelectSingleNode("//cte:dest//cte:CPF", ns);
                if (cpfDest != null)
                {
                    dest = cpfDest.InnerText;
                }
                else
                {
                    var ufDest = xmlDoc.SelectSingleNode("//cte:dest//cte:UF", ns);
                    if (ufDest != null)
                    {
                        if (ufDest.InnerText == "EX")
                        {
                            dest = "EXTERIOR";
                        }
                        else
                        {
                            status = "CNPJ Destinatário inválido";
                            return null;
                        }
                    }
                    else
                    {
                        dest = "Sem Destinatário";
                    }
                }
            }
            else
            {
                dest = cnpjDest.InnerText;
            }

            newCTe.CnpjEmit = emit;
            newCTe.CnpjDest = dest;

            // The name fields below are optional and stay null when absent.
            var xNomeDest = xmlDoc.SelectSingleNode("//cte:dest//cte:xNome", ns);
            if (xNomeDest != null)
            {
                newCTe.CompanyNameDest = xNomeDest.InnerText;
            }

            var xFantDest = xmlDoc.SelectSingleNode("//cte:dest//cte:xFant", ns);
            if (xFantDest != null)
            {
                newCTe.FantasyNameDest = xFantDest.InnerText;
            }

            var xNomeEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:xNome", ns);
            if (xNomeEmit != null)
            {
                newCTe.CompanyNameEmit = xNomeEmit.InnerText;
            }

            var xFantEmit = xmlDoc.SelectSingleNode("//cte:emit//cte:xFant", ns);
            if (xFantEmit != null)
            {
                newCTe.FantasyNameEmit = xFantEmit.InnerText;
            }

            var cnpjRem = xmlDoc.SelectSingleNode("//cte:rem//cte:CNPJ", ns);
            if (cnpjRem == null)
            {
                cnpjRem = xmlDoc.SelectSingleNode("//cte:rem//cte:CPF", ns);
            }

            if (cnpjRem != null)
            {
                newCTe.CnpjRem = cnpjRem.InnerText;
            }

            if(string.IsNullOrEmpty(newCTe.CnpjRem))
            {
                newCTe.CnpjRem = "00000000000000";
            }

            // The `toma03` or `toma3` element names the payer by role code. Codes 0 to 3 select
            // `rem`, `exped`, `receb` or `dest`. Any other code leaves `CnpjTom` null.
            var tomadorNodeIde = (xmlDoc.SelectSingleNode("//cte:ide//cte:toma03", ns) ?? xmlDoc.SelectSingleNode("//cte:ide//cte:toma3", ns));
            
            if (tomadorNodeIde != null)
            {
                var tomadorIde = (xmlDoc.SelectSingleNode("//cte:ide//cte:toma03//cte:toma", ns) ?? xmlDoc.SelectSingleNode("//cte:ide//cte:toma3//cte:toma", ns)).InnerText;

                switch (tomadorIde)
                {
                    case "0":GettingTomadorCNPJ("rem", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "1":GettingTomadorCNPJ("exped", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "2":GettingTomadorCNPJ("receb", ref xmlDoc, ref ns, ref newCTe);
                        break;
                    case "3":GettingTomadorCNPJ("dest", ref xmlDoc, ref ns, ref newCTe);
                        break;
                }
            }
            else
            {
                if(xmlDoc.SelectSingleNode("//cte:ide//cte:toma04", ns) != null)
                {
                    // Passing "ide//cte:toma04" makes the format produce
                    // "//cte:ide//cte:toma04//cte:CNPJ".
                    GettingTomadorCNPJ("ide//cte:toma04", ref xmlDoc, ref ns, ref newCTe);
                }
                else
                {
                    // This runs even when `toma4` is missing too. In that case `CnpjTom` gets the
                    // zero-string fallback.
                    GettingTomadorCNPJ("ide//cte:toma4", ref xmlDoc, ref ns, ref newCTe);
                }                
            }
   

            // Binds a second prefix to the same CT-e namespace, so these queries match the same
            // elements the `cte` prefix would.
            var cteProc = new XmlNamespaceManager(xmlDoc.NameTable);
            cteProc.AddNamespace("cteProc", "http://www.portalfiscal.inf.br/cte");


            var cStatusnode = xmlDoc.SelectSingleNode("//cteProc:protCTe//cteProc:cStat", cteProc);
            if (cStatusnode != null)
            {
                // `Convert.ToInt32` throws `FormatException` when `cStat` is not numeric.
                newCTe.CStatus = Convert.ToInt32(cStatusnode.InnerText);
            }

            var motivoNode = xmlDoc.SelectSingleNode("//cteProc:protCTe//cteProc:xMotivo", cteProc);
            if (motivoNode != null)
            {
                newCTe.StatusMotif = motivoNode.InnerText;
            }

            newCTe.XmlType = EnumXmlType.CTe;
            // The lookup key equals the CT-e id for full documents.
            newCTe.XmlKey = newCTe.InfCTeID;

            return newCTe;
        }

        /// <summary>
        /// Parses an event document that is already loaded. It does not read any instance state.
        /// Null is returned when `infEvento` or `tpEvento` is missing. An unrecognised event type
        /// only sets `status`, and the object is still returned.
        /// </summary>
        public IXmlMongoDB GetEventCte(System.Xml.XmlDocument xmlDoc, out string status)
        {
            status = string.Empty;

            var newCTe = new CTe();

            var ns = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
            ns.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");

            var infEvento = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento", ns);
            if (infEvento != null)
            {
                // Strips "ID" and "CFe" wherever they occur. For example, "ID123" becomes "123".
                var infEventoId = infEvento.Attributes["Id"].InnerText.Replace("ID", string.Empty).Replace("CFe", string.Empty);
                newCTe.InfEventID = infEventoId;
            }
            else
            {
                status = "Evento Inválido!";
                return null;
            }

            // XPath allows whitespace between tokens, so the space after "//" still matches.
            // Without `chCTe`, `InfCTeID` stays null.
            var chCTe = xmlDoc.SelectSingleNode("//procEventoCTe:eventoCTe// procEventoCTe:chCTe", ns);
            if (chCTe != null)
            {
                newCTe.InfCTeID = chCTe.InnerText;
            }

            var tpEvento = xmlDoc.SelectSingleNode("//procEventoCTe:infEvento// procEventoCTe:tpEvento", ns);
            if (tpEvento == null)
            {
                status = "Evento Inválido!";
                return null;
            }
            newCTe.TypeEvent = tpEvento.InnerText;

            // `status` is empty at this point. It comes back either empty or with the
            // unidentified-type message, and `EventType` is set on `newCTe` as a side effect.
            status = StatusEventName(status, newCTe, tpEvento);

            // Both cancellation event codes mark the record as cancelled, with code 101 and the
            // matching motif.
            if (newCTe.TypeEvent == 610601.ToString() || newCTe.TypeEvent == 110111.ToString())
            {
                newCTe.CStatus = 101;
                newCTe.StatusMotif = "Cancelamento de CT-e homologado";
            }

            // For example, type "110111" with event id "123" yields the entry "110111-123".
            newCTe.Events = new string[1] { newCTe.TypeEvent + "-" + newCTe.InfEventID };

            return newCTe;
        }

        /// <summary>
        /// Looks up the CNPJ under the given element path, then falls back to the CPF.
        /// </summary>
        private static void GettingTomadorCNPJ(string xPathFormat, ref XmlDocument xmlDoc, ref XmlNamespaceManager ns, ref CTe newCTe)
        {
            var tomadorNode = (xmlDoc.SelectSingleNode(string.Format("//cte:{0}//cte:CNPJ", xPathFormat), ns) ?? xmlDoc.SelectSingleNode(string.Format("//cte:{0}//cte:CPF", xPathFormat), ns));
            // `??` binds tighter than `?:`, so the false branch is `null ?? zeros`, which is
            // always the zero string. The result is the node text or fourteen zeros, never null.
            newCTe.CnpjTom = tomadorNode != null ? tomadorNode.InnerText : null ?? "00000000000000";
        }
        private static string GettingTomadorName(string xPathFormat, ref XmlDocument xmlDoc, ref XmlNamespaceManager ns)
        {
            var tomadorNode = xmlDoc.SelectSingleNode(string.Format("//cte:{0}//cte:xNome", xPathFormat), ns);
            return tomadorNode != null ? tomadorNode.InnerText : "Tomador";
        }

        /// <summary>
        /// Maps the `tpEvento` code onto `EventType` through the interface. The comparisons are
        /// exact, so surrounding whitespace matches nothing. A matched code returns `status`
        /// unchanged.
        /// </summary>
        private static string StatusEventName(string status, IXmlMongoDB newNFe, XmlNode tpEvento)
        {
            if (tpEvento.InnerText == "210200")
            {
                newNFe.EventType = EnumTypeOfManifestation.ConfirmOperation;
            }
            else if (tpEvento.InnerText == "210220")
            {
                newNFe.EventType = EnumTypeOfManifestation.UnknowOperation;
            }
            else if (tpEvento.InnerText == "210240")
            {
                newNFe.EventType = EnumTypeOfManifestation.NotRealizedOperation;
            }
            else if (tpEvento.InnerText == "210210")
            {
                newNFe.EventType = EnumTypeOfManifestation.KnownOperation;
            }
            else if (tpEvento.InnerText == "110111")
            {
                newNFe.EventType = EnumTypeOfManifestation.Cancelamento;
            }
            else if (tpEvento.InnerText == "110110")
            {
                newNFe.EventType = EnumTypeOfManifestation.CartaDeCorrecao;
            }
            else if (tpEvento.InnerText == "110160")
            {
                newNFe.EventType = EnumTypeOfManifestation.RegistroMultimodal;
            }
            else if (tpEvento.InnerText == "110113")
            {
                newNFe.EventType = EnumTypeOfManifestation.EventoPrevioDeEmissaoEmContigencia;
            }
            else if (tpEvento.InnerText == "310620")
            {
                newNFe.EventType = EnumTypeOfManifestation.RegistroDePassagemFisco;
            }
            else if (tpEvento.InnerText == "610600")
            {
                newNFe.EventType = EnumTypeOfManifestation.AutorizadoParaANFe;
            }
            else if (tpEvento.InnerText == "610501")
            {
                newNFe.EventType = EnumTypeOfManifestation.RegistroDePassagem;
            }
            else if (tpEvento.InnerText == "610601")
            {
                newNFe.EventType = EnumTypeOfManifestation.CancelamentoCTe;
            }
            else if (tpEvento.InnerText == "110170")
            {
                newNFe.EventType = EnumTypeOfManifestation.InformationGTV;
            }
            else if (tpEvento.InnerText == "310610")
            {
                newNFe.EventType = EnumTypeOfManifestation.MDFeAuthorized;
            }
            else if (tpEvento.InnerText == "510620")
            {
                newNFe.EventType = EnumTypeOfManifestation.AutomaticPassThroughLog;
            }
            else if (tpEvento.InnerText == "310611")
            {
                newNFe.EventType = EnumTypeOfManifestation.MDFeCanceled;
            }
            else if (tpEvento.InnerText == "240130")
            {
                newNFe.EventType = EnumTypeOfManifestation.AuthorizedCTeComplementary;
            }
            else if (tpEvento.InnerText == "240131")
            {
                newNFe.EventType = EnumTypeOfManifestation.CTeComplementaryCancellation;
            }
            else if (tpEvento.InnerText == "240140")
            {
                newNFe.EventType = EnumTypeOfManifestation.CTeReplacement;
            }
            else if (tpEvento.InnerText == "240150")
            {
                newNFe.EventType = EnumTypeOfManifestation.CTeAnnulment;
            }
            else if (tpEvento.InnerText == "240160")
            {
                newNFe.EventType = EnumTypeOfManifestation.ReleaseOfEpec;
            }
            else if (tpEvento.InnerText == "240170")
            {
                newNFe.EventType = EnumTypeOfManifestation.ReleaseDeadlineCancellation;
            }
            else if (tpEvento.InnerText == "440130")
            {
                newNFe.EventType = EnumTypeOfManifestation.AuthorizedRedespacho;
            }
            else if (tpEvento.InnerText == "440140")
            {
                newNFe.EventType = EnumTypeOfManifestation.AuthorizedRedespachoIntermediate;
            }
            else if (tpEvento.InnerText == "440150")
            {
                newNFe.EventType = EnumTypeOfManifestation.AuthorizedSubcontracting;
            }
            else if (tpEvento.InnerText == "440160")
            {
                newNFe.EventType = EnumTypeOfManifestation.AuthorizedMultimodalBoundServicce;
            }
            else if (tpEvento.InnerText == "610110")
            {
                newNFe.EventType = EnumTypeOfManifestation.ProvisionOfTheServiceInDisagreement;
            }
            else
            {
                status = "Tipo de Evento não Identificado!";
            }

            return status;
        }


        #region

        /// <summary>
        /// The properties in this region are excluded from both `XmlSerializer` and BSON, and
        /// nothing in this class assigns them.
        /// </summary>
        [XmlIgnore]
        [BsonIgnore]
        public string ObsSolvobex { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string UserAlter { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string StatusSolvobex { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public int NumNFe { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public int NumCFe { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string Valor { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string Status { get; set; }
        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// `IXmlMongoDB` reference.
        /// </summary>
        [XmlIgnore]
        [BsonIgnore]
        double IXmlMongoDB.Value { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string InfCFeID { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string SerieSat { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string Xml { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string NFIni { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string NFFin { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string Protocolo { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public string Motivo { get; set; }
        [XmlIgnore]
        [BsonIgnore]
        public int UF { get; set; }

        #endregion
    }
}
