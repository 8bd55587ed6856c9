using System;
using System.Collections.Generic;
using System.Linq;
using XmlLib;
using System.Xml;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web.Services.Protocols;

namespace XmlLib.Fazenda.Manifestation {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TEventoInfEventoDetEvento {

        private TEventoInfEventoDetEventoDescEvento descEventoField;

        private string xJustField;

        private TEventoInfEventoDetEventoVersao versaoField;

        /// <remarks/>
        public TEventoInfEventoDetEventoDescEvento descEvento {
            get {
                return this.descEventoField;
            }
            set {
                this.descEventoField = value;
            }
        }

        /// <remarks/>
        public string xJust {
            get {
                return this.xJustField;
            }
            set {
                this.xJustField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public TEventoInfEventoDetEventoVersao versao {
            get {
                return this.versaoField;
            }
            set {
                this.versaoField = value;
            }
        }
    }
}

// The download centre calls the manifestation service and its record under XmlLib.Manifestation.
namespace XmlLib.Manifestation {
    using System.Configuration;
    using XmlLib.Fazenda;
    using XmlLib.Fazenda.Manifestation;

    public class ManifestationObj {
        public int DataGridViewRowIndex { get; set; }
        public string xmlKey { get; set; }
        public string justification { get; set; }
        public string CnpjCpfCreator { get; set; }
        public bool success { get; set; }
        public string returnMessage { get; set; }
        public int cStatCodReturn { get; set; }
        public int tpEvento { get; set; }
        public string tpEventStr {
            get {
                if (this.tpEvento == 210200) {
                    return "Confirmação da Operação";
                } else if (this.tpEvento == 210210) {
                    return "Ciência da Operação";
                } else if (this.tpEvento == 210220) {
                    return "Desconhecimento da Operação";
                } else if (this.tpEvento == 210240) {
                    return "Operação não realizada";
                }

                return "-";
            }
        }

        public static List<KeyValuePair<EnumTypeOfManifestation, string>> CreateComboList() {
            return new List<KeyValuePair<EnumTypeOfManifestation, string>> { 
                new KeyValuePair<EnumTypeOfManifestation, string>(EnumTypeOfManifestation.WhateverState, "-"),
                new KeyValuePair<EnumTypeOfManifestation, string>(EnumTypeOfManifestation.ConfirmOperation, "Confirmação da operação"),
                new KeyValuePair<EnumTypeOfManifestation, string>(EnumTypeOfManifestation.UnknowOperation, "Desconhecimento da operação"),
                new KeyValuePair<EnumTypeOfManifestation, string>(EnumTypeOfManifestation.NotRealizedOperation, "Operação não Realizada"),
                new KeyValuePair<EnumTypeOfManifestation, string>(EnumTypeOfManifestation.KnownOperation, "Ciência da operação"),
            };
        }

        public string fazendaHistoryMessage { get; set; }
        public DateTime dateOfManifestation { get; set; }
    }

    public class ManifestationServiceV2 {

        private const LoadOptions SafeLoadOptions = LoadOptions.PreserveWhitespace;
        private const SaveOptions SafeSaveOptions = SaveOptions.DisableFormatting;

        public bool SaveManifestationData { get; set; }

        private IUtilitaryXmlManifestationEventsCTeMethods ManifestationInsertUpdate {
            get;
            set;
        }

        private IAvulsaNFe AvulsaNFe {
            get;
            set;
        }

        public ManifestationServiceV2(IUtilitaryXmlManifestationEventsCTeMethods manifestationInsertUpdate, IAvulsaNFe avulsaNFe, bool saveManifestationData) {
            this.ManifestationInsertUpdate = manifestationInsertUpdate;
            this.AvulsaNFe = avulsaNFe;
            this.SaveManifestationData = saveManifestationData;
        }

        public ManifestationServiceV2(IUtilitaryXmlManifestationEventsCTeMethods manifestationInsertUpdate, IAvulsaNFe avulsaNFe)
            : this(manifestationInsertUpdate, avulsaNFe, true) {
        }

        public List<ManifestationObj> ManifestateNFes(List<ManifestationObj> listManifestationObj) {
            List<ManifestationObj> listReturn = new List<ManifestationObj>();
            if (listManifestationObj == null) { return listReturn; }
            if (listManifestationObj.Count == 0) { return listReturn; }

            int count = listManifestationObj.Count;
            List<ManifestationObj> listDivide = new List<ManifestationObj>();
            for (int i = 0; i < count; i++) {
                ManifestationObj item = listManifestationObj[i];

                if (listDivide.Count == 20) {
                    listDivide = new List<ManifestationObj>();
                }

                listDivide.Add(item);

                if (listDivide.Count == 20 || i >= (count - 1)) {
                    this.ManifestatingObjLot(ref listDivide);
                    listReturn.AddRange(listDivide);
                }
            }

            return listReturn;
        }

        public static string ReturningMessageStatusbyCod(int tpEvent) {
            switch (tpEvent) {
                case 210200: return "Confirmação da Operação";
                case 210210: return "Ciência da Operação";
                case 210220: return "Desconhecimento da Operação";
                case 210240: return "Operação não Realizada";
                default: return tpEvent.ToString();
            }
        }

        private void ManifestatingObjLot(ref List<ManifestationObj> listManifestationObj) {

            long batchIdentifier = this.ManifestationInsertUpdate.ManifestationLotId;
            string versionManifestation = "1.00";
            var listTEvento = new List<TEvento>();            

            TEnvEvento tEnventLot = new TEnvEvento();
            tEnventLot.idLote = batchIdentifier.ToString();
            tEnventLot.versao = versionManifestation;
            for (int i = 0; i < listManifestationObj.Count; i++) {
                ManifestationObj item = listManifestationObj[i];

                TEventoInfEvento tEventoInfEvento = new TEventoInfEvento();
                TEventoInfEventoDetEvento tEventoInfEventoDetEvento = new TEventoInfEventoDetEvento();
                TEvento tEvento = new TEvento();

                tEvento.versao = versionManifestation;
                string sqCodificator = "1";

                tEventoInfEvento.Id = string.Format("ID{0}{1}0{2}", item.tpEvento, item.xmlKey, sqCodificator);
                tEventoInfEvento.cOrgao = TCOrgaoIBGE.Item91;

                tEventoInfEvento.chNFe = item.xmlKey;
                tEventoInfEvento.Item = item.CnpjCpfCreator;

                if (item.CnpjCpfCreator.Length == 14) {
                    tEventoInfEvento.ItemElementName = ItemChoiceType.CNPJ;
                } else {
                    tEventoInfEvento.ItemElementName = ItemChoiceType.CPF;
                }

                tEventoInfEvento.dhEvento = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
                tEventoInfEvento.nSeqEvento = sqCodificator;
                tEventoInfEvento.tpAmb = TAmb.Item1;

                TEventoInfEventoTpEvento tEventoInfEventoTpEvento = this.GettingEventInfTpEvent(item.tpEvento);
                tEventoInfEvento.tpEvento = tEventoInfEventoTpEvento;
                tEventoInfEvento.verEvento = versionManifestation;

                tEventoInfEventoDetEvento.descEvento = this.GettingDescEvent(tEventoInfEventoTpEvento);
                tEventoInfEventoDetEvento.versao = TEventoInfEventoDetEventoVersao.Item100;
                if (!string.IsNullOrEmpty(item.justification)) {
                    tEventoInfEventoDetEvento.xJust = item.justification;
                }

                tEvento.infEvento = tEventoInfEvento;
                tEventoInfEvento.detEvento = tEventoInfEventoDetEvento;

                listTEvento.Add(tEvento);
            }

            tEnventLot.evento = listTEvento.ToArray();

            XmlDocument xmlNode = FazendaNFeHelper.SerializeObjToXmlNodeV2(tEnventLot, typeof(TEnvEvento));
            X509Certificate2 cert = null;
            this.SignXml(ref xmlNode, out cert);

            this.ManifestationInsertUpdate.SavingManifesteResquestReturnFile(xmlNode.OuterXml, string.Format("{0:yyyy-MM-dd HH.mm.ss} - ID {1} request.xml", DateTime.Now, this.ManifestationInsertUpdate.ManifestationLotId), true);

            XmlLib.NFeRecepcao.RecepcaoEvento recepcaoEvento = new XmlLib.NFeRecepcao.RecepcaoEvento {
                Proxy = FazendaNFeService.MyProxy,
                UseDefaultCredentials = FazendaNFeService.UseDefaulCredentials,
                SoapVersion = SoapProtocolVersion.Soap12,
                Timeout = 60000,
                Url = ConfigurationManager.AppSettings["UrlRecepcaoEvento"] ?? "https://www.nfe.fazenda.gov.br/RecepcaoEvento/RecepcaoEvento.asmx"
            };
            recepcaoEvento.ClientCertificates.Add(cert);

            XmlLib.NFeRecepcao.nfeCabecMsg nfeCabProp = new XmlLib.NFeRecepcao.nfeCabecMsg { cUF = "91", versaoDados = "1.00" };
            recepcaoEvento.nfeCabecMsgValue = nfeCabProp;

            XmlNode resultRecepcao = recepcaoEvento.nfeRecepcaoEvento(xmlNode);
            this.ReadingResponseFazendaAndMountingTheReturnList(resultRecepcao, ref listManifestationObj);

            this.ManifestationInsertUpdate.ManifestationLotId = batchIdentifier + 1;
            this.PrepareToUpload(xmlNode, resultRecepcao);
            this.ManifestationInsertUpdate.SavingManifesteResquestReturnFile(resultRecepcao.OuterXml, string.Format("{0}-{1}.xml", listManifestationObj.First().tpEvento, listManifestationObj.First().xmlKey), false);
        }

        private void ReadingResponseFazendaAndMountingTheReturnList(XmlNode xmlWsResponse, ref List<ManifestationObj> listManifestationObj) {
            try {
                TRetEnvEvento returnObj = (TRetEnvEvento)FazendaNFeHelper.DeserializeObj(xmlWsResponse.OuterXml, typeof(TRetEnvEvento));
                if (returnObj == null) {
                    return;
                }

                foreach (var result in returnObj.retEvento) {
                    string xmlKey = result.infEvento.chNFe;
                    string returnMessage = result.infEvento.xMotivo;
                    int resultCode = Convert.ToInt32(result.infEvento.cStat);
                    var success = false;

                    if (resultCode == 135) {
                        success = true;
                    }

                    var item = listManifestationObj.FirstOrDefault(i => i.xmlKey == xmlKey);
                    item.cStatCodReturn = resultCode;
                    item.returnMessage = returnMessage;
                    item.success = success;
                    if (success || resultCode == 136) {
                        this.ManifestationInsertUpdate.UpdateInsertDownloadManifestation(item);
                    }
                }
            } catch (Exception) {
                try {
                    XmlNode nodeRetEvento = xmlWsResponse["retEvento"];
                    XmlNode xmlInfEvento = nodeRetEvento["infEvento"];
                    if (xmlInfEvento != null) {
                        var item = listManifestationObj.FirstOrDefault(i => i.xmlKey == xmlInfEvento["chNFe"].InnerText);
                        item.returnMessage = xmlInfEvento["xMotivo"].InnerText;
                        item.success = false;
                    }
                } catch (Exception) {
                }
            }
        }

        private XmlDocument GetXmlDocument(XNode originalDocument) {
            var result = new XmlDocument { PreserveWhitespace = true };
            result.LoadXml(originalDocument.ToString(SaveOptions.DisableFormatting));

            return result;
        }

        /// <summary>
        /// assinatura do xml de evento de manifestacao
        /// </summary>
        /// <param name="xmlDoc">conteudo xml sem assinatura</param>
        private void SignXml(ref XmlDocument xmlDoc, out X509Certificate2 certReturn) {
            certReturn = null;
            if (xmlDoc == null) {
                throw new ArgumentException("xmlDoc");
            }

            xmlDoc.PreserveWhitespace = false;
            foreach (XmlElement element in xmlDoc.GetElementsByTagName("evento")) {
                var signedXml = new SignedXml(element);
                var keyInfo = new KeyInfo();             // chave publica do certificado
                string error = string.Empty;

                XmlElement creatorCnpjCpf = element["infEvento"]["CNPJ"];
                if (creatorCnpjCpf == null) {
                    creatorCnpjCpf = element["infEvento"]["CPF"];
                }

                var listCreator = new List<string>();
                listCreator.Add(creatorCnpjCpf.InnerText);

                X509Certificate2 x509Certificate = this.AvulsaNFe.GetCertificateOfAvulsaNFe(listCreator, out error);
                if (certReturn == null) {
                    certReturn = x509Certificate;
                }
                var keyInfoX509Data = new KeyInfoX509Data(x509Certificate);
                keyInfo.AddClause(keyInfoX509Data);

                if (x509Certificate.PrivateKey == null) {
                    var x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    x509Store.Open(OpenFlags.OpenExistingOnly);
                    var certificates = x509Store.Certificates.GetEnumerator();
                    while (certificates.MoveNext()) {
                        var x509 = certificates.Current;
                        if (x509.SerialNumber == x509Certificate.SerialNumber) {
                            if (x509.HasPrivateKey) {
                                signedXml.SigningKey = x509.PrivateKey;
                                break;
                            }
                            throw new Exception("Não foi encontrado uma Chave Privada para esse certificado");
                        }
                    }
                } else {
                    signedXml.SigningKey = x509Certificate.PrivateKey;
                }

                string id = element["infEvento"].Attributes["Id"].InnerText;
                var reference = new Reference();
                reference.Uri = string.Format("#{0}", id);
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigC14NTransform());

                signedXml.KeyInfo = keyInfo;
                signedXml.AddReference(reference);

                try {
                    signedXml.ComputeSignature();
                    XmlElement xSignedMessage = signedXml.GetXml();
                    element.AppendChild(xSignedMessage);
                } catch (Exception ex) {
                    throw ex;
                }
            }
        }

        private TEventoInfEventoTpEvento GettingEventInfTpEvent(int tpEvent) {
            var returnObj = TEventoInfEventoTpEvento.Item210210;

            if (tpEvent == 210200) {
                returnObj = TEventoInfEventoTpEvento.Item210200;
            } else if (tpEvent == 2102010) {
                returnObj = TEventoInfEventoTpEvento.Item210210;
            } else if (tpEvent == 210220) {
                returnObj = TEventoInfEventoTpEvento.Item210220;
            } else if (tpEvent == 210240) {
                returnObj = TEventoInfEventoTpEvento.Item210240;
            }

            return returnObj;
        }

        private TEventoInfEventoDetEventoDescEvento GettingDescEvent(TEventoInfEventoTpEvento tpEven) {
            var descEvento = TEventoInfEventoDetEventoDescEvento.CienciadaOperacao;
            switch (tpEven) {
                case TEventoInfEventoTpEvento.Item210200: descEvento = TEventoInfEventoDetEventoDescEvento.ConfirmacaodaOperacao; break;
                case TEventoInfEventoTpEvento.Item210210: descEvento = TEventoInfEventoDetEventoDescEvento.CienciadaOperacao; break;
                case TEventoInfEventoTpEvento.Item210220: descEvento = TEventoInfEventoDetEventoDescEvento.DesconhecimentodaOperacao; break;
                case TEventoInfEventoTpEvento.Item210240: descEvento = TEventoInfEventoDetEventoDescEvento.OperacaonaoRealizada; break;
            }

            return descEvento;
        }

        private void PrepareToUpload(XmlDocument xmlDoc, XmlNode xmlResult) {
            if (xmlDoc == null) {
                throw new ArgumentException("xmlDoc");
            }

            XmlNodeList nodeListEvento = xmlDoc.GetElementsByTagName("evento");
            XmlDocument xmlDocFazenda = new XmlDocument();
            xmlDocFazenda.LoadXml(xmlResult.OuterXml);
            XmlNodeList nodeListRetIníveisEvento = xmlDocFazenda.GetElementsByTagName("retEvento");

            for (int i = 0; i < nodeListEvento.Count && i < nodeListRetIníveisEvento.Count; i++) {
                XmlNode xmlNodeEvento = nodeListEvento[i];
                XmlNode xmlNodeRetEvento = nodeListRetIníveisEvento[i];

                string xmlEvent = string.Format("<procEventoNFe versao=\"1.00\" xmlns=\"{0}\">{1}{2}</procEventoNFe>",
                  "http://www.portalfiscal.inf.br/nfe", xmlNodeEvento.OuterXml, xmlNodeRetEvento.OuterXml);
                this.ManifestationInsertUpdate.UploadXmlEvent(xmlEvent);
            }
        }
    }
}
