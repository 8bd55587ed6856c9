/*
 * Keeps a local list of fiscal documents (NF-e, CT-e, NFC-e, SAT/CFe and NFS-e keys) waiting to be
 * downloaded, and builds the folders and URLs used once they are fetched. Static helpers route
 * each key to a store (general, NFC-e or SAT) through DownloadData, chosen by XmlHelper's key
 * checks. An instance of DownloadXml also serves as a data record: MoutingSavePath reads its
 * properties by name, using a configured organization template, to build a relative save folder.
 * Event XML is parsed into key, protocol, type and date before it is stored, and event and
 * manifestation files are saved to disk and optionally sent to the cloud. Two WebClient subclasses
 * add a form-POST body and a longer timeout.
 */
using CofreWinForm.Data;
using CofreWinForm.UI;
using CofreWinForm.Util;
using CofreWinForm.XMLWatcher;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using XmlLib;
using XmlLib.Fazenda;
using XmlLib.Helper;
using XmlLib.Interfaces;
using XmlLib.Manifestation;
using EnumTypeOfManifestation = XmlLib.Fazenda.Manifestation.EnumTypeOfManifestation;
using Zip;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Has two roles: the instance is a document record whose property values drive folder naming,
    /// and the static members read and write the download store.
    /// </summary>
    public class DownloadXml : IAvulsaNFe, IXmlNFeDownload, IUtilitaryXmlManifestationEventsCTeMethods
    {
        /// <summary>
        /// Public, static and writable, so any assignment is seen by every caller in the process.
        /// </summary>
        public static int XmlInList = 200;

        public bool IsWithoutCert { get; set; }
        public String XmlKey { get; set; }
        public Int32? CertificateID { get; set; }

        public DateTime DateOfAdd { get; set; }

        public DateTime? DateOfDownload { get; set; }
        /// <summary>
        /// Data de emissão: format 'yyyy-MM-dd'
        /// </summary>
        public DateTime DateEmissaoNFe { get; set; }

        /// <summary>
        /// Like the other properties of this class, its name can appear as a token in an
        /// organization template, and MoutingSavePath then reads it by reflection. Renaming it
        /// changes the meaning of existing templates, and the value must not be null when a
        /// template uses it.
        /// </summary>
        public String NumNFe { get; set; }

        public String SerieNFe { get; set; }

        public String ValorNFe { get; set; }

        public String SituacaoNFe { get; set; }

        public String RzEmit { get; set; }

        public String RzDest { get; set; }

        public String CertCnpj { get; set; }

        public String CNPJEmit { get; set; }

        public String CNPJDest { get; set; }

        public String CNPJCPFTrans { get; set; }

        public String IEemit { get; set; }

        public String IEdest { get; set; }

        public String UFemit { get; set; }

        public String UFdest { get; set; }

        public Boolean HasCertificate { get; set; }

        public String XmlKeyRef { get; set; }

        public String CNPJTom { get; set; }

        public String CNPJRem { get; set; }

        public String RzRem { get; set; }

        public String RzTom { get; set; }

        public String InscMunicipal { get; set; }

        public String RzPre { get; set; }

        public String CNPJPre { get; set; }

        public String CodVerify { get; set; }

        public String UrlNFSeDanfe { get; set; }

        public Boolean? CertA3AndOutCert { get; set; }



        public Boolean? IsProcessingManifest { get; set; }
        public Boolean? ManifestationDone { get; set; }

        #region Properties to organizing folder

        /// <summary>
        /// Ano de todos os anos
        /// </summary>

        public string AnoEmissao
        {
            // A default DateTime (no emission date set) yields the placeholder "Ano", so files
            // still get a folder. Otherwise the year is used as plain digits.
            get { return DateEmissaoNFe != null && DateEmissaoNFe != new DateTime() ? DateEmissaoNFe.Year.ToString() : "Ano"; }
        }
        /// <summary>
        /// Mês de todos os meses
        /// </summary>
        public string MesEmissao
        {
            // The month is not zero-padded, so May gives "5", not "05". MoutingSavePath can later
            // turn this number into a month name.
            get { return DateEmissaoNFe != null && DateEmissaoNFe != new DateTime() ? DateEmissaoNFe.Month.ToString() : "Mes"; }
        }

        /// <summary>
        /// Dia de todos os dias
        /// </summary>
        public string DiaEmissao
        {
            // Same rule as the month: day 7 gives "7", and with no date the result is the
            // placeholder "Dia".
            get { return DateEmissaoNFe != null && DateEmissaoNFe != new DateTime() ? DateEmissaoNFe.Day.ToString() : "Dia"; }
        }

        #endregion

        /// <summary>
        /// * ENVIA XML PARA O BANCO DE DOWNLOAD SQL LITE
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="forceIgnoreAlreadyDownloadedXmlKeys"></param>
        /// <returns></returns>
        internal static bool AddDownloadXml(DownloadXml xml, bool forceIgnoreAlreadyDownloadedXmlKeys = false)
        {
            // Inserts with the update flag false, which is the same flag UpdateDownloadXml sets to
            // true for a key already present. The method returns true whatever the store call
            // does.
            DownloadData.AddXml(xml, false);

            return true;
        }

        /// <summary>
        /// * salva o XML de NFCE E SAT na base de dados do SQLITE PARA ADICIONAR NA LISTA PARA FAZER O DOWNLOAD DO ARQUIVO
        /// </summary>
        /// <param name="xml">XML com as informações necessárias para baixar o arquivo</param>
        /// <param name="forceIgnoreAlreadyDownloadedXmlKeys">Se TRUE, ignora as chaves caso já existam na base. <para>É aplicado quando o parametro ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys = True</para> </param>
        /// <returns>Se XML foi inserido com sucesso no banco</returns>
        internal static bool AddDownloadXmlNfce(DownloadXml xml, bool forceIgnoreAlreadyDownloadedXmlKeys = false)
        {
            // The duplicate check runs when either the global setting or the caller's flag asks
            // for it. With neither set, the row is inserted without checking.
            if (ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys || forceIgnoreAlreadyDownloadedXmlKeys)
            {
                if (!DownloadData.XmlExistsOnBaseNfce(xml.XmlKey))
                {
                    DownloadData.AddXmlNfce(xml, false);
                    return true;
                }
            }
            else
            {
                DownloadData.AddXmlNfce(xml, false);
                return true;
            }
            // Reached only when the duplicate check was on and the key already exists in the NFC-e
            // store, so nothing was written.
            return false;
        }

        /// <summary>
        /// Atualiza/Insere LE PARA O DOWNLOAD DO ARQUIVO
        /// </summary>
        /// <param name="xml">XML com as informações necessárias para baixar o arquivo</param>
        /// <returns></returns>
        internal static bool UpdateDownloadXml(DownloadXml xml)
        {
            // The key type picks the store. NFC-e and CFe keys get an existence check so they can
            // choose between insert (false) and update (true). Any other key goes to the general
            // store with the update flag set and no check. Every branch reports true.
            if (XmlHelper.XmlKeyIsFromNFCe(xml.XmlKey))
            {
                if (!DownloadData.XmlExistsOnBaseNfce(xml.XmlKey))
                {
                    DownloadData.AddXmlNfce(xml, false);
                }
                else
                {
                    DownloadData.AddXmlNfce(xml, true);
                }

                return true;
            }
            else if (XmlHelper.XmlKeyIsFromCFe(xml.XmlKey))
            {
                if (!DownloadData.XmlExistsOnBaseSat(xml.XmlKey))
                {
                    DownloadData.AddXmlSat(xml, false);
                }
                else
                {
                    DownloadData.AddXmlSat(xml, true);
                }

                return true;

            }
            else
            {
                DownloadData.AddXml(xml, true);
            }

            return true;
        }

        /// <summary>
        /// Remove LE PARA O DOWNLOAD DO ARQUIVO
        /// </summary>
        /// <param name="xmlKey">Chave do DFe</param>
        /// <returns></returns>
        internal static bool RemoveDownloadXml(string xmlKey)
        {

            // Only NFC-e keys use the NFC-e removal. Any other key, SAT/CFe keys included, goes to
            // the general removal by key.
            if (XmlHelper.XmlKeyIsFromNFCe(xmlKey))
            {
                DownloadData.RemoveXmlFromKeyNfce(xmlKey);
            }
            else
            {
                DownloadData.RemoveXmlFromKey(xmlKey);
            }

            return true;
        }

        /// <summary>
        /// Remove XML NFCE
        /// </summary>
        /// <param name="xmlKey">XML CHavea</param>
        /// <returns></returns>
        internal static bool RemoveDownloadXmlNFCe(string xmlKey)
        {
            DownloadData.RemoveXmlFromKeyNfce(xmlKey);
            return true;
        }

        /// <summary>
        /// * GET FILES NOT DOWNLOADED
        /// </summary>
        /// <param name="avulso"></param>
        /// <param name="limit"></param>
        /// <param name="count"></param>
        /// <param name="pendingManifestation"></param>
        /// <returns></returns>
        public DataTable ListingFilesNotDownloaded(bool avulso, int limit, out int count, bool pendingManifestation = false)
        {
            // These listing methods delegate to DownloadData. The out parameter receives the count
            // that the data layer reports, separately from the rows limited by limit.
            return DownloadData.ListingFilesNotDownloaded(avulso, limit, out count, pendingManifestation);
        }

        /// <summary>
        /// * GET FILES NFCE NOT DOWNLOADED
        /// </summary>
        /// <param name="limit"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable ListingFilesNFCeNotDownloaded(int limit, out int count)
        {
            return DownloadData.ListingFilesNFCeNotDownloaded(limit, out count);
        }

        /// <summary>
        /// * LISTA OS ARQUIVOS NÃO BAIXADOS A3
        /// </summary>
        /// <param name="limit"></param>
        /// <param name="count"></param>
        /// <param name="currentA3Cnpj"></param>
        /// <returns></returns>
        public DataTable ListingFilesNotDownloadedA3(int limit, out int count, string currentA3Cnpj = null)
        {
            // currentA3Cnpj defaults to null, and the value is passed through unchanged to the
            // data layer.
            return DownloadData.ListingFilesNotDownloadedA3(limit, out count, currentA3Cnpj);
        }

        /// <summary>
        /// ** COLOCA OS XML NA TELA PARA ABRIR
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        public DataTable ListingFilesDownloaded(int limit)
        {
            return DownloadData.ListingFilesDownloaded(limit);
        }

        public DataTable ListingFilesDownloaded(int limit, DateTime dateFrom, DateTime dateTo, DateTime dateFromEmi, DateTime dateToEmi, string cnpj, string cnpjemit, string xmlKey, string numNfe, string typeList)
        {
            return DownloadData.ListingFilesDownloaded(limit, dateFrom, dateTo, dateFromEmi, dateToEmi, cnpj, cnpjemit, xmlKey, numNfe, typeList);
        }

        public DataTable ListingFilesDownloadedManifestation(int limit, DateTime dateFrom, DateTime dateTo, string cnpjEmit, string cnpjDest, string NumNFe, EnumTypeOfManifestation enumManifestation, bool pendingDownload = false)
        {
            return DownloadData.ListingFilesDownloadedManifestation(limit, dateFrom, dateTo, cnpjEmit, cnpjDest, NumNFe, enumManifestation, pendingDownload);
        }

        /// <summary>
        /// Download de XML da NFe/CTe usando chave da NFe/CTe
        /// </summary>
        /// <param name="xmlKey">XmlChave da NFe/CTe</param>
        internal static void OpenXmlDownloadDanfe(string xmlKey)
        {
            // The base address comes from the "UrlApi" app setting. If that setting is missing,
            // AppSettings returns null and the concatenation yields a bare relative path. CT-e
            // keys switch the page and the query name.
            var url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/danfe.html?nfe=" + xmlKey;

            if (XmlHelper.XmlKeyIsFromCTe(xmlKey))
            {
                url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/dacte.html?cte=" + xmlKey;
            }

            // Hands the URL to the operating system's shell, which opens it with the default
            // handler, normally the browser.
            Process.Start(url);
        }

        /// <summary>
        /// Download de XML da NFe/CTe usando chave da NFe/CTe
        /// </summary>
        /// <param name="xmlKey">XmlChave da NFe/CTe</param>
        internal static void OpenXmlDownload(string xmlKey)
        {
            // The checks below run in order, and each one that matches overwrites the URL, so the
            // last matching check wins.
            var url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/xml.html?nfe=" + xmlKey;

            if (XmlHelper.XmlKeyIsFromCTe(xmlKey))
            {
                url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/xml.html?cte=" + xmlKey;
            }

            if (XmlHelper.XmlKeyIsFromNFCe(xmlKey))
            {
                url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/xml.html?nfce=" + xmlKey;
            }

            if (XmlHelper.XmlKeyIsFromCFe(xmlKey))
            {
                url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/xml.html?cfe=" + xmlKey;
            }

            // Runs last, so any key that is not 44 characters long is sent with the nfse query
            // name, whatever the earlier checks matched. For example, a 15-character
            // service-invoice number gives "?nfse=" plus that number.
            if (xmlKey.Length != 44)
            {
                url = ConfigurationManager.AppSettings["UrlApi"] + "/excellink/xml.html?nfse=" + xmlKey;
            }

            Process.Start(url);
        }

        /// <summary>
        /// Convenience overload that discards the expiry flag and the matched Certificate record.
        /// </summary>
        public X509Certificate2 GetCertificateOfAvulsaNFe(List<string> cnpjs, out string certCNPJAvulsa)
        {
            bool isExpired = false; Certificate cert = null;
            return GetCertificateOfAvulsaNFe(cnpjs, out certCNPJAvulsa, out isExpired, out cert);
        }

        public X509Certificate2 GetCertificateOfAvulsaNFe(List<string> cnpjs, out string certCNPJAvulsa, out bool isExpired)
        {
            Certificate cert = null;
            return GetCertificateOfAvulsaNFe(cnpjs, out certCNPJAvulsa, out isExpired, out cert);
        }

        /// <summary>
        /// Searches the registered certificates in two passes over cnpjs. The first pass looks for
        /// a certificate whose CNPJ contains an input's full digits. The second pass, run only if
        /// the first finds nothing, uses just the first 8 digits, the company root. For example, an
        /// input of "12345678000190" can match a certificate stored as "12345678000271" in the
        /// second pass. The input order sets the priority, and within one input the first
        /// certificate in the list wins.
        /// </summary>
        public X509Certificate2 GetCertificateOfAvulsaNFe(List<string> cnpjs, out string certCNPJAvulsa, out bool isExpired, out Certificate cert)
        {
            isExpired = false;
            var allCerts = Certificate.ListAllCertificatesData;
            var a3CertConsultOnly = Certificate.CertificateA3ConsultOnly;

            // The consult-only A3 certificate is appended to the end, so it matches only when no
            // certificate earlier in the list matches.
            if (a3CertConsultOnly != null)
                allCerts.Add(a3CertConsultOnly);

            certCNPJAvulsa = String.Empty;
            cert = null;

            /* SE TEM CERTIFICADO 'CERTCNPJ' USA O DO PARAMETRO */
            foreach (var cn in cnpjs)
            {
                string cnpjNum = Utility.EnsureNumericOnly(cn);
                // Inputs whose cleaned value is empty or shorter than 8 characters are skipped in
                // both passes. The second pass needs at least 8 characters to take the root.
                if (!String.IsNullOrEmpty(cnpjNum) && cnpjNum.Length >= 8)
                {
                    // This is a substring match, not equality, so a stored CNPJ that contains the
                    // input digits anywhere counts as a match.
                    cert = allCerts.FirstOrDefault(i => i.CNPJ.Contains(cnpjNum));

                    if (cert != null)
                        break;
                }
            }

            if (cert == null)
            {
                /* PESQUISA SOMENTE A RAIZ DO CNPJ */
                foreach (var cn in cnpjs)
                {
                    string cnpjNum = Utility.EnsureNumericOnly(cn);
                    if (!String.IsNullOrEmpty(cnpjNum) && cnpjNum.Length >= 8)
                    {
                        cnpjNum = cnpjNum.Substring(0, 8);
                        cert = allCerts.FirstOrDefault(i => i.CNPJ.Contains(cnpjNum));

                        if (cert != null)
                            break;
                    }
                }
            }

            if (cert != null)
            {
                // An expired certificate is still returned. Only the isExpired flag reports it, so
                // callers must check that flag before using the certificate.
                if (cert.ExpirationDate <= DateTime.Now)
                    isExpired = true;

                // The out value is the CNPJ of the certificate that matched, which can differ from
                // the input after a root-only match.
                certCNPJAvulsa = cert.CNPJ;
                return FazendaNFeHelper.GetCertificate(cert.BinaryText, cert.Password);
            }

            // When no certificate matches, certCNPJAvulsa stays empty and cert stays null.
            return null;
        }
        #region methods to moving xml

        /// <summary>
        /// Builds a relative folder from a template chosen by orgType. The template is split on
        /// backslashes. Literal tokens (Procuracao, ServPre, ServTom) map to fixed names, and every
        /// other token is read as a property of xml. For example, the template
        /// "CNPJEmit\MesEmissao" with CNPJEmit "12345678000190", a May emission date and both
        /// prefix and month-name settings off gives "\12345678000190\5". The prodRural parameter
        /// does not change the result.
        /// </summary>
        public static String MoutingSavePath(IXmlNFeDownload xml, OrganizationTypes orgType, string cnpj = "", bool prodRural = false, bool isAvulso = false)
        {
            String org = String.Empty;

            switch (orgType)
            {
                case OrganizationTypes.NFe:
                    // An NF-e uses the CPF layout only if all three hold: the recipient has an
                    // 11-character document, the note is not avulso, and a registered
                    // certificate's CNPJ equals the recipient's or the issuer's exactly. Otherwise
                    // the normal NF-e layout is used.
                    org = xml.CNPJDest?.Length == 11 && !isAvulso && Certificate.ListAllCertificatesData.Any(i => i.CNPJ == xml.CNPJDest || i.CNPJ == xml.CNPJEmit) ? ConfigDownCenter.OrganizationNFeCpf : ConfigDownCenter.OrganizationNFe;
                    break;
                case OrganizationTypes.NFeProcuration:
                    org = ConfigDownCenter.OrganizationNFeProcuration;
                    break;
                case OrganizationTypes.CTe:
                    org = ConfigDownCenter.OrganizationCTe;
                    break;
                case OrganizationTypes.CTeProcuration:
                    org = ConfigDownCenter.OrganizationCTeProcuration;
                    break;
                case OrganizationTypes.NFSe:
                    // For an NFS-e, the "Prestado" layout is used when the given cnpj equals the
                    // provider's CNPJ or the municipal registration. Otherwise the "Tomado" layout
                    // is used.
                    org = xml.CNPJPre == cnpj || xml.InscMunicipal == cnpj ? ConfigDownCenter.OrganizationNFSePrestad : ConfigDownCenter.OrganizationNFSeTomad;
                    break;
                case OrganizationTypes.NFCe:
                    org = ConfigDownCenter.OrganizationNFCe;
                    break;
                case OrganizationTypes.SAT:
                    org = ConfigDownCenter.OrganizationSat;
                    break;
                case OrganizationTypes.DanfeNFCe:
                    org = ConfigDownCenter.OrganizationDanfeNfce;
                    break;
                case OrganizationTypes.Danfe:
                    // DANFE folders follow the same CPF rule as NF-e, but fall back to the DANFE
                    // layout instead of the NF-e one.
                    org = xml.CNPJDest?.Length == 11 && !isAvulso && Certificate.ListAllCertificatesData.Any(i => i.CNPJ == xml.CNPJDest || i.CNPJ == xml.CNPJEmit) ? ConfigDownCenter.OrganizationNFeCpf : ConfigDownCenter.OrganizationDanfe;
                    break;
                case OrganizationTypes.Dacte:
                    org = ConfigDownCenter.OrganizationDacte;
                    break;
            }

            StringBuilder sb = new StringBuilder();
            // Uses the runtime type, not the interface, so each template token must be a public
            // property of the concrete class passed in. Otherwise GetProperty returns null and the
            // lookup throws.
            Type type = xml.GetType();

            // An organization type not handled above leaves org empty. That case, and any template
            // containing "SemAgrupamento", returns a lone backslash, meaning no subfolders.
            if (String.IsNullOrEmpty(org) || org.Contains("SemAgrupamento"))
                return "\\";

            foreach (String attr in org.Split('\\'))
            {
                if (!String.IsNullOrEmpty(attr))
                {
                    if (attr == "Procuracao")
                    {
                        sb.Append("\\Procuracao");
                    }
                    else if (attr == "ServPre")
                    {
                        sb.Append("\\Servico Prestado");
                    }
                    else if (attr == "ServTom")
                    {
                        sb.Append("\\Servico Tomado");
                    }
                    else
                    {
                        var propName = String.Empty;
                        // "SerieSat" is an alias: SAT templates read the SerieNFe property.
                        if (attr == "SerieSat") propName = "SerieNFe";
                        string xmlPropValue = type.GetProperty(!String.IsNullOrEmpty(propName) ? propName : attr).GetValue(xml, null).ToString();

                        // A single setting, PrefixDestinatarioInCnpj, turns on both the
                        // "Destinatário " prefix here and the "Emitente " prefix below.
                        if (attr == "CNPJDest" && ConfigDownCenter.PrefixDestinatarioInCnpj)
                        {
                            xmlPropValue = "Destinatário " + xmlPropValue;
                        }

                        if (attr == "CNPJEmit" && ConfigDownCenter.PrefixDestinatarioInCnpj)
                        {
                            xmlPropValue = "Emitente " + xmlPropValue;
                        }

                        if (ConfigDownCenter.SaveDirWithMonthName && attr == "MesEmissao")
                        {
                            // Only the MesEmissao token is converted, and it arrives as an
                            // unpadded number such as "5".
                            xmlPropValue = Utility.ChangeMonthNumToMonthName(xmlPropValue);
                        }

                        if (attr == "IEemit") // Adiciona zero a esquerda para padronizar tamanho do nome da pasta IE emitente
                        {
                            // Pads the registration to 11 characters so folder names sort evenly:
                            // "12345" becomes "00000012345". Values of 11 or more characters are
                            // left as they are.
                            xmlPropValue = xmlPropValue.PadLeft(11, '0');
                        }

                        if (attr == "IEdest") // Adiciona zero a esquerda para padronizar tamanho do nome da pasta IE destinatario
                        {
                            xmlPropValue = xmlPropValue.PadLeft(11, '0');
                        }

                        // Strips the characters Windows rejects in folder names, so each value
                        // stays a single path segment and cannot add extra levels.
                        xmlPropValue = xmlPropValue.Replace("\\", String.Empty)
                                           .Replace("/", String.Empty)
                                           .Replace(":", String.Empty)
                                           .Replace("*", String.Empty)
                                           .Replace("?", String.Empty)
                                           .Replace("\"", String.Empty)
                                           .Replace("<", String.Empty)
                                           .Replace(">", String.Empty)
                                           .Replace("|", String.Empty);

                        // The length limit of 40 is applied after any prefix, so the prefix uses
                        // part of it. "Destinatário " plus a 14-digit CNPJ is 27 characters.
                        xmlPropValue = Utility.TrimAndEnsureMaximumLength(xmlPropValue, 40);
                        sb.Append("\\" + xmlPropValue);
                    }
                }
            }

            // The result starts with a backslash and has none at the end, for example "\A\B". An
            // empty template segment adds nothing.
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// A chave de um XML pode ser muitas vezes do tipo CTE, NFE, NFCE, NFSE.
        /// Todas elas devem possuir o tamanho igual a 44 e a chave conter o '55' ou '57' em uma posição específica.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Boolean IsXmlKeyValid(String key)
        {
            // Any key that is not exactly 44 characters is rejected. A null key throws instead of
            // returning false.
            if (key.Length != 44)
                return false;

            // Checks the two characters at zero-based positions 20 and 21. Any pair other than
            // "55" or "57" there returns false, whatever kind of document the key belongs to.
            if (key.Substring(20, 2) != "57" && key.Substring(20, 2) != "55")
                return false;

            return true;
        }


        #region Events methods
        /// <summary>
        /// Parses one event document, takes its key, protocol, description, type and date, and
        /// stores it unless the event is older than the certificate's retroactive cutoff. A missing
        /// node ends the method early. Every exception is caught and discarded, so a bad XML, a bad
        /// date or a failed store call all end the method without an error reaching the caller.
        /// </summary>
        public void InsertOrUpdateEvents(String xmlSource
                                        , bool isProcEvent
                                        , string lastNSU
                                        , string cnpjCert
                                        , bool isFomA3)
        {
            try
            {
                var xmlKey = String.Empty;
                var protCode = String.Empty;
                var eventType = 0;
                var protDescription = String.Empty;
                DateTime eventDate = DateTime.Now;
                var isCanceled = false;

                var xD = new XmlDocument();
                xD.LoadXml(xmlSource);

                XmlNode n1, n2, n3, n4, n5;
                var nodeRoot = xD.DocumentElement;

                // CT-e detection comes first, so a CT-e event takes the CT-e path whatever
                // isProcEvent says.
                var isCTeEvent = IsCteEvent(nodeRoot);

                var nsmgr = new XmlNamespaceManager(nodeRoot.OwnerDocument.NameTable);
                // The "nfe" prefix serves both NF-e paths. The CT-e branch replaces this manager
                // with one that binds two prefixes to the same CT-e namespace.
                nsmgr.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");

                if (isCTeEvent)
                {
                    nsmgr = new XmlNamespaceManager(nodeRoot.OwnerDocument.NameTable);
                    nsmgr.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
                    nsmgr.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");

                    // For CT-e, n1 is the infEvento element itself, because the key is read from
                    // its Id attribute instead of a child's text.
                    n1 = nodeRoot.SelectSingleNode("//procEventoCTe:infEvento", nsmgr);
                    if (n1 == null) { return; }

                    n2 = nodeRoot.SelectSingleNode("//procEventoCTe:infEvento//procEventoCTe:dhEvento", nsmgr);
                    if (n2 == null) { return; }

                    n3 = nodeRoot.SelectSingleNode("//procEventoCTe:infEvento//procEventoCTe:nProt", nsmgr);
                    if (n3 == null) { return; }

                    n4 = nodeRoot.SelectSingleNode("//procEventoCTe:infEvento//procEventoCTe:descEvento", nsmgr);
                    if (n4 == null) { return; }

                    n5 = nodeRoot.SelectSingleNode("//procEventoCTe:infEvento//procEventoCTe:tpEvento", nsmgr);
                    if (n5 == null) { return; }
                }
                else if (!isProcEvent)
                {
                    // A summary event (resEvento) keeps all five fields under that single element.
                    n1 = nodeRoot.SelectSingleNode("//nfe:resEvento//nfe:chNFe", nsmgr);
                    if (n1 == null) { return; }

                    n2 = nodeRoot.SelectSingleNode("//nfe:resEvento//nfe:dhEvento", nsmgr);
                    if (n2 == null) { return; }

                    n3 = nodeRoot.SelectSingleNode("//nfe:resEvento//nfe:nProt", nsmgr);
                    if (n3 == null) { return; }

                    n4 = nodeRoot.SelectSingleNode("//nfe:resEvento//nfe:xEvento", nsmgr);
                    if (n4 == null) { return; }

                    n5 = nodeRoot.SelectSingleNode("//nfe:resEvento//nfe:tpEvento", nsmgr);
                    if (n5 == null) { return; }
                }
                else
                {
                    // A processed event takes the key, date, description and type from the evento
                    // part, but the protocol number from the retEvento response part.
                    n1 = nodeRoot.SelectSingleNode("//nfe:evento//nfe:infEvento//nfe:chNFe", nsmgr);
                    if (n1 == null) { return; }

                    n2 = nodeRoot.SelectSingleNode("//nfe:evento//nfe:infEvento//nfe:dhEvento", nsmgr);
                    if (n2 == null) { return; }

                    n3 = nodeRoot.SelectSingleNode("//nfe:retEvento//nfe:infEvento//nfe:nProt", nsmgr);
                    if (n3 == null) { return; }

                    n4 = nodeRoot.SelectSingleNode("//nfe:evento//nfe:infEvento//nfe:detEvento//nfe:descEvento", nsmgr);
                    if (n4 == null) { return; }

                    n5 = nodeRoot.SelectSingleNode("//nfe:evento//nfe:infEvento//nfe:tpEvento", nsmgr);
                    if (n5 == null) { return; }
                }

                if (isCTeEvent)
                {
                    // Removes the "ID" text from the Id attribute to leave the bare key. If the
                    // attribute is missing, the lookup throws and the outer catch ends the method.
                    xmlKey = n1.Attributes["Id"].InnerText.Replace("ID", String.Empty);
                }
                else
                {
                    xmlKey = n1.InnerText;
                }

                protCode = n3.InnerText;
                protDescription = n4.InnerText;
                // A type code that is not numeric throws here, and the outer catch ends the
                // method.
                eventType = Convert.ToInt32(n5.InnerText);

                // Only these four type codes mark the document as cancelled. Every other code
                // stores the event with isCanceled false.
                switch (eventType)
                {
                    case 210200:
                    case 210210:
                    case 210220:
                    case 210240:
                        isCanceled = true;
                        break;
                }

                // Replacing "T" with a space turns the timestamp into a form DateTime.TryParse
                // accepts in most cases.
                String dataEvent = n2.InnerText.Replace("T", " ");

                if (!DateTime.TryParse(dataEvent, out eventDate))
                {
                    // The fallback reads fixed positions from text such as "YYYY-MM-DD
                    // hh:mm:ss-03:00". Characters 0-3, 5-6 and 8-9 give the date, and characters
                    // 19-21 ("-03") are added as hours to midnight, giving 21:00 of the previous
                    // day. The time of day is dropped, and shorter text throws.
                    eventDate = new DateTime(Convert.ToInt32(dataEvent.Substring(0, 4)), Convert.ToInt32(dataEvent.Substring(5, 2)), Convert.ToInt32(dataEvent.Substring(8, 2))).AddHours(Convert.ToInt32(dataEvent.Substring(19, 3)));
                }

                // Drops events dated before the cutoff that CertificateConsultTask computes for
                // this certificate, NSU and A3 flag.
                if(eventDate < CertificateConsultTask.GetRetroactiveDate(cnpjCert, lastNSU, isFomA3))
                {
                    return;
                }

                // The raw XML is stored next to the parsed fields.
                DownloadData.InsertOrUpdateEvents(xmlKey, protCode, eventType, protDescription, eventDate, isCanceled, xmlSource);
            }
            catch (Exception) { }
        }

        #endregion

        #region Methods private

        /// <summary>
        /// URL de serviço de download
        /// </summary>
        private static string UrlDownloadWithoutCert
        {
            get
            {
                // Built from the same "UrlApi" setting as the viewer links.
                return ConfigurationManager.AppSettings["UrlApi"] + "/DownloadCenter/nfewithoutcert2.ashx";
            }
        }

        /// <summary>
        /// Remove caracteres inválidos de uma string a ser usada como nome de arquivo.
        /// </summary>
        /// <param name="value">Nome do arquivo.</param>
        /// <returns></returns>
        private static string RemoveInvalidCaractesFromFileName(string value)
        {
            StringBuilder sb = new StringBuilder(value);

            // Removes each character that the platform reports as invalid in file names. The other
            // characters keep their order.
            foreach (var item in Path.GetInvalidFileNameChars())
            {
                sb.Replace(item.ToString(), String.Empty);
            }

            return sb.ToString();
        }

        #endregion

        #region methods of events
        /// <summary>
        /// The XPath starts with "//", so it searches the node's entire owner document, not just
        /// the subtree under node. Both prefixes map to the same namespace, and only procEventoCTe
        /// is used here.
        /// </summary>
        private bool IsCteEvent(System.Xml.XmlNode node)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsmgr.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
            nsmgr.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");

            if (node.SelectSingleNode("//procEventoCTe:infEvento", nsmgr) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// * SAVE EVENT IN FOLDER
        /// </summary>
        /// <param name="xmlSource"></param>
        /// <param name="cnpj"></param>
        private void SaveEventInFolder(string xmlSource, string cnpj)
        {
            String xmlKey = string.Empty;
            EnumXmlType type = EnumXmlType.Others;
            IXmlMongoDB ixml = null;

            // Only documents that XmlHelper validates as events are saved. Anything else is
            // ignored without an error.
            if (XmlHelper.IsXmlValid(xmlSource, out xmlKey, out ixml, out type) && type == EnumXmlType.Events)
            {
                // The folder is DirEvents\cnpj\documentId. The NF-e id is used when present, and
                // the CT-e id otherwise.
                var dirName = ixml.InfNFeID == null ? $"{ConfigDownCenter.DirEvents}\\{cnpj}\\{ixml.InfCTeID}" : $"{ConfigDownCenter.DirEvents}\\{cnpj}\\{ixml.InfNFeID}";

                // With EnableCreateFolderSaveEvents on, the per-CNPJ and per-document subfolders
                // are skipped and every event goes straight into DirEvents.
                if (ConfigDownCenter.EnableCreateFolderSaveEvents)
                {
                    dirName = ConfigDownCenter.DirEvents ?? "";
                }

                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }

                var file = Path.Combine(dirName, ixml.InfEventID + ".xml");

                // An existing file is never overwritten, so the first copy saved under a given
                // event id is the one kept.
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, xmlSource);
                }
            }
        }

        /// <summary>
        /// * SEND EVENT TO CLOUD
        /// </summary>
        /// <param name="xmlSource"></param>
        private void SendEventToCloud(string xmlSource)
        {
            // Does nothing unless SaveXmlOnCloud is on. The upload runs on a background task, so
            // the caller does not wait for it.
            if (ConfigDownCenter.SaveXmlOnCloud)
            {
                try
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // If the direct upload reports failure, the XML goes through XmlWatcher
                        // under a generated name: "Event - " followed by 40 random characters.
                        if (!Upload.UploadXML.UploadOnlyOneFile(xmlSource))
                        {
                            var watcher = new XmlWatcher();
                            watcher.SendingTheXMLToDataBase("Event - " + Utility.RandomString(40), true, true, xmlSource);
                        }
                    });
                }
                catch (Exception)
                {
                    var watcher = new XmlWatcher();
                    watcher.SendingTheXMLToDataBase("Event - " + Utility.RandomString(40), true, true, xmlSource);
                }
            }
        }

        /// <summary>
        /// Insere ou atualiza a manifestação na base.
        /// </summary>
        /// <param name="manifObj">Dados da manifestação</param>
        public void UpdateInsertDownloadManifestation(ManifestationObj manifObj)
        {
            // tpEvento is converted to Int32 here, so a non-numeric value throws before anything
            // is stored.
            DownloadData.InsertOrUpdateManifestation(manifObj.xmlKey, Convert.ToInt32(manifObj.tpEvento), manifObj.justification, manifObj.returnMessage);
        }

        /// <summary>
        /// Recebe a manifestação pela Interface do objeto
        /// </summary>
        /// <param name="xmlKey"></param>
        /// <param name="withDetail"></param>
        /// <returns></returns>
        public XmlLib.Manifestation.ManifestationObj GetManifestationOpt(string xmlKey, bool withDetail)
        {
            return DownloadData.GetManifestationInfo(xmlKey, withDetail);
        }

        long IUtilitaryXmlManifestationEventsCTeMethods.ManifestationLotId
        {
            get
            {
                // The lot id is kept as text in ConfigDownCenter. An empty value gives the
                // built-in starting number, and non-numeric text throws FormatException.
                var x = ConfigDownCenter.ManifestationIdLotControl;
                return !String.IsNullOrEmpty(x) ? Convert.ToInt64(x) : 21000000000;
            }
            set
            {
                // Stored back as its decimal text, which the getter later reads again.
                ConfigDownCenter.ManifestationIdLotControl = value.ToString();
            }
        }

        /// <summary>
        /// Request files go under ManifestationPath\request\. Return files go under
        /// DirEvents\manifestacao\, and in that case ManifestationPath is not used. fileName is
        /// appended as given.
        /// </summary>
        public void SavingManifesteResquestReturnFile(string xmlCont, string fileName, bool request)
        {
            string folderReq = ConfigDownCenter.ManifestationPath;

            if (request)
            {
                folderReq += "\\request\\";
            }
            else
            {
                folderReq = ConfigDownCenter.DirEvents + "\\manifestacao\\";
            }

            folderReq += fileName;
            DownloadXmlTask.SavingFile(folderReq, xmlCont, true);
        }

        public void UploadXmlEvent(string xmlEvent)
        {
            // With an empty cnpj, SendEventToCloudAndSaveInFolder skips the folder save, so this
            // method only does the cloud step.
            SendEventToCloudAndSaveInFolder(xmlEvent, string.Empty);
        }

        public MemoryStream DescompactXmlZip(System.IO.Stream str, string folderToSaveEvents)
        {
            // With this setting on, the caller's folder is replaced by the flat DirEvents folder,
            // matching SaveEventInFolder.
            if (ConfigDownCenter.EnableCreateFolderSaveEvents)
            {
                folderToSaveEvents = ConfigDownCenter.DirEvents;
            }

            // The returned stream comes from ZipService. The upload step below cannot change it,
            // and its errors are swallowed.
            var xmlStream = ZipService.DescompactXmlZip(str, folderToSaveEvents, ConfigDownCenter.EnableCreateFolderSaveEvents);

            try
            {
                // Files are resent to the database only when the folder exists, per this
                // condition.
                if (ConfigDownCenter.SaveXmlOnCloud && System.IO.Directory.Exists(folderToSaveEvents))
                {
                    var dir = new System.IO.DirectoryInfo(folderToSaveEvents);

                    // GetFiles lists every top-level file in the folder, including files left
                    // there by earlier calls. Each one is sent again, named by its full path.
                    foreach (var item in dir.GetFiles())
                    {
                        var watcher = new XmlWatcher();
                        watcher.SendingTheXMLToDataBase(item.FullName, true, true, System.IO.File.ReadAllText(item.FullName));
                    }
                }
            }
            catch (Exception) { }

            return xmlStream;
        }

        public List<string> DecompressXmlZipEntries(Stream str, string eventFolder)
        {
            if (ConfigDownCenter.EnableCreateFolderSaveEvents)
            {
                eventFolder = ConfigDownCenter.DirEvents;
            }

            // Returns the entries that ZipService.DecompressXmls reads from the stream. Only the
            // stream is passed to it.
            return ZipService.DecompressXmls(str);
        }

        /// <summary>
        /// The disk save happens first and only when a cnpj is given. The cloud send follows in
        /// both cases.
        /// </summary>
        public void SendEventToCloudAndSaveInFolder(string xmlSource, string cnpj)
        {
            if (!string.IsNullOrEmpty(cnpj))
            {
                SaveEventInFolder(xmlSource, cnpj);
            }

            SendEventToCloud(xmlSource);
        }
        #endregion

        /// <summary>
        /// Testa o certificado em uso.
        /// Caso seja do tipo A3, é feito a troca do mesmo. 
        /// </summary>
        /// <param name="cert">Certificado que deseja-se usar</param>
        /// <returns>Retorna o novo certificado a ser usado.</returns>
        public X509Certificate2 TesteCertificate(X509Certificate2 cert)
        {
            // Reading PrivateKey serves as the test: if the read throws, an A3 certificate with
            // exactly the same Subject is looked for and used instead. If nothing matches, or the
            // lookup fails, the original certificate is returned.
            var newCert = cert;

            try
            {
                // A key that can be read is echoed to the console; only a thrown exception
                // triggers the A3 replacement.
                var teste = cert.PrivateKey;

                if (teste != null)
                    Console.WriteLine(teste.ToString());
            }
            catch (Exception)
            {
                try
                {
                    /* PROCURA POR CERTIFICADOS A3 DISPONÍVEIS PARA TROCAR */
                    var newCertificate = AddCertificateA3.GettingCertificates().FirstOrDefault(i => i.Value.Subject == cert.Subject);
                    // No matching entry, or one with a null value, leaves newCert as the original
                    // certificate.
                    if (newCertificate.Value != null)
                    {
                        newCert = newCertificate.Value;
                    }
                }
                catch (Exception) { }
            }

            return newCert;
        }

        public void SaveLogCTe(string exceptionMessage)
        {
            // Every message is logged under the ErrorInListFiles type, whatever CT-e step failed.
            LogHelper.InsertLog(exceptionMessage, LogEnumType.ErrorInListFiles);
        }

        TCodUfIBGE IXmlNFeDownload.GetUf(string cnpj)
        {
            string erro = String.Empty;
            // The state code is read from the config key "<cnpj>.UF", with "43" as the default
            // when the key is absent.
            var valUf = ConfigDownCenter.GettingValue($"{cnpj}.UF", ref erro, "43");

            // The code text maps to an enum member by name, so "35" becomes Item35. A code with no
            // matching member throws ArgumentException.
            return (TCodUfIBGE)Enum.Parse(typeof(TCodUfIBGE), "Item" + valUf);
        }

        public void UpdateInsertDownloadManifestationV2(ManifestationObj manifObj, object manifestation)
        {
            // Stores the same four values as UpdateInsertDownloadManifestation, taken from
            // manifObj.
            DownloadData.InsertOrUpdateManifestation(manifObj.xmlKey, Convert.ToInt32(manifObj.tpEvento), manifObj.justification, manifObj.returnMessage);
        }
    }

    /// <summary>
    /// Plain internal data holder with no behavior; all four members are internal auto-properties.
    /// </summary>
    internal class XmlKeyCertificate
    {
        internal string XmlKey { get; set; }
        internal string CertCnpj { get; set; }
        internal int CertificateId { get; set; }
        internal bool? isA3OutCert { get; set; }
    }

    /// <summary>
    /// WebClient que envia os parâmetros em PostParam como formulário via POST.
    /// </summary>
    internal class ExtWebClient : WebClient
    {
        public NameValueCollection PostParam { get; set; }

        /// <summary>
        /// When PostParam has entries and the request is HTTP, the request is turned into a
        /// form-encoded POST. Otherwise it is left as WebClient built it.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            var httpRequest = request as HttpWebRequest;

            if (httpRequest != null && PostParam != null && PostParam.Count > 0)
            {
                var body = new StringBuilder();
                httpRequest.Method = "POST";

                for (int index = 0; index < PostParam.Count; index++)
                {
                    string value = PostParam.Get(index);
                    // Each value is escaped in pieces of 2000 characters and the pieces are
                    // joined. A 4500-character value gives lastChunk 2, so the pieces are
                    // [0,2000), [2000,4000) and [4000,4500). A value of exactly 4000 characters
                    // ends with an empty piece, and a null value throws.
                    int chunkSize = 2000;
                    var escaped = new StringBuilder();
                    int lastChunk = value.Length / chunkSize;

                    for (int chunk = 0; chunk <= lastChunk; chunk++)
                    {
                        string part = chunk < lastChunk
                            ? value.Substring(chunkSize * chunk, chunkSize)
                            : value.Substring(chunkSize * chunk);
                        escaped.Append(Uri.EscapeDataString(part));
                    }

                    // Keys are escaped too, and pairs are joined with "&", with none after the
                    // last pair.
                    body.AppendFormat("{0}={1}", Uri.EscapeDataString(PostParam.GetKey(index)), escaped.ToString());

                    if (index < PostParam.Count - 1)
                    {
                        body.Append("&");
                    }
                }

                byte[] data = Encoding.UTF8.GetBytes(body.ToString());
                // Turning off Expect: 100-continue sends the body at once instead of waiting for
                // an interim server reply.
                httpRequest.ServicePoint.Expect100Continue = false;
                httpRequest.ContentLength = data.Length;
                httpRequest.ContentType = "application/x-www-form-urlencoded";

                // The body is written while the request is being created, so it is complete before
                // WebClient asks for the response.
                using (var stream = httpRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            return request;
        }
    }

    /// <summary>
    /// WebClient com tempo limite de 5 minutos.
    /// </summary>
    internal class WithoutCertWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            var request = base.GetWebRequest(uri);
            // Applies to every request this client creates, because it sets the base
            // WebRequest.Timeout (in milliseconds) and not an HTTP-only property.
            request.Timeout = 300000;
            return request;
        }
    }
}
