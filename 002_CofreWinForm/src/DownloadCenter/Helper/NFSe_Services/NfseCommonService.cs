/*
 * Shared helpers for the NFS-e download flows. They publish progress text through
 * DownloadXmlTask's status, save certificate check times and last-response logs, and store
 * downloaded notes with retries. ValidateData checks the inputs each municipality requires and
 * returns false at the first missing one. SignRequestNfSe adds an enveloped XML signature to a
 * request document, made with a certificate's private key. UserTls12 sets the transport protocols
 * and EncodeBase64Sha1 turns text into a hash.
 */
using CofreWinForm.Data;
using NFSeBrasil.Helper.Service;
using NFSeBrasil.Helper.Util;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using XmlLib.Interfaces;
using IXmlMongoDB = XmlLib.IXmlMongoDB;

namespace CofreWinForm.DownloadCenter.Helper.NFSe_Services
{
    public class NfseCommonService : INfseCommonService
    {
        public string DateCheckDownloadNfseBH { get; set; }

        public void ChangeDownloadXmlStatus(string status)
        {
            // Overwrites DownloadXmlTask.DownloadXmlStatus with the given text, holding a lock on
            // the field's current value while it does so.
            lock (DownloadXmlTask.DownloadXmlStatus)
                DownloadXmlTask.DownloadXmlStatus = status;
        }

        public void UpdateCertificateNfse(string certId, DateTime? lastVerificationNfse)
            => DownloadData.UpdateCertificate(Convert.ToInt32(certId), lastVerificationNfse);

        public void SaveLogLastResponse(string contentLog, string cnpj)
        {
            // A failure to write the log is not rethrown. Its message is posted as download status
            // text instead.
            try
            {
                LogHelper.CreateLogLastResponseNfSe(contentLog, cnpj);
            }
            catch (Exception ex)
            {
                DownloadXmlTask.ChangeDownloadXmlStatus("Erro ao tentar salvar log de NFSE: " + ex.Message);
            }
        }

        /// <summary>
        /// Each note is saved through DownloadXmlTask.SaveXmlNfSeInFolderAndSqLite, with the second
        /// argument fixed at 0.
        /// </summary>
        public void SaveXmlInListDownloaded(List<IXmlMongoDB> listNfse, string inscMunic, string cnpj, bool isA3)
        {
            foreach (var nfse in listNfse)
            {
                // This status message is posted once per note, not once per attempt.
                DownloadXmlTask.ChangeDownloadXmlStatus($"Baixando NFS-e do cnpj '{cnpj}'");
                var nTentativas = 0;
                var successAux = false;
                do
                {
                    nTentativas++;
                    try
                    {
                        DownloadXmlTask.SaveXmlNfSeInFolderAndSqLite(nfse, 0, isA3, cnpj);
                        successAux = true;
                    }
                    catch (Exception)
                    {
                        // nTentativas counts attempts, and the exception is rethrown only once it
                        // passes 3. Failures on tries 1 to 3 loop again with no delay. A fourth
                        // failure propagates, and the remaining notes in the list are not saved.
                        if (nTentativas > 3)
                            throw;
                    }

                } while (!successAux);
            }
        }

        /// <summary>
        /// The checks run in this order and the first one that fails returns false: empty cnpj,
        /// missing inscription, required password, then the initial and final note numbers.
        /// Municipality names are matched exactly, including accents and the " (A3)" suffix.
        /// </summary>
        public bool ValidateData(string municipioName, string cnpj, string inscricaoMun, string password = "", string numNfseIni = "",
            string numNfseFin = "")
        {
            if (string.IsNullOrEmpty(cnpj))
            {
                DownloadXmlTask.ChangeDownloadXmlStatus($"Preencha o cnpj.");
                return false;
            }
            // An empty inscription is accepted only when municipioName is a key in
            // MunicipiosHelper.MunicipioInscMunicipalNotObrigatory. This branch returns false
            // without posting a status message.
            if (string.IsNullOrEmpty(inscricaoMun) && !MunicipiosHelper.MunicipioInscMunicipalNotObrigatory.TryGetValue(municipioName, out var a))
            {
                return false;
            }

            // Only these exact names need a password. For example, "Bauru (A3)" needs one but
            // "Bauru" does not.
            if (municipioName == "Assis" || municipioName == "Viana" || municipioName == "Cariacica" || municipioName == "Barretos (A3)" ||
                municipioName == "Bauru (A3)" || municipioName == "Vespasiano (A3)" || municipioName == "Florianópolis")
            {
                if (string.IsNullOrEmpty(password))
                {
                    DownloadXmlTask.ChangeDownloadXmlStatus($"Senha Obrigatória Empresa: {cnpj} - Municipio: {municipioName} - Inscrição: {inscricaoMun}");
                    return false;
                }
            }

            // These five names need both a start and an end note number. The start is checked
            // first, so when both are empty only the initial-number message is posted.
            if (municipioName == "Montes Claros (A3)" || municipioName == "Goiânia (A3)" || municipioName == "Santo André (A3)"
                || municipioName == "Vespasiano (A3)" || municipioName == "Nova Friburgo (A3)")
            {
                if (string.IsNullOrEmpty(numNfseIni))
                {
                    DownloadXmlTask.ChangeDownloadXmlStatus($"Nº da NFS-e Inicial inválida Empresa: {cnpj} - Municipio: {municipioName} - Inscrição: {inscricaoMun}");
                    return false;
                }
            }
            if (municipioName == "Montes Claros (A3)" || municipioName == "Goiânia (A3)" || municipioName == "Santo André (A3)"
                || municipioName == "Vespasiano (A3)" || municipioName == "Nova Friburgo (A3)")
            {
                if (string.IsNullOrEmpty(numNfseFin))
                {
                    DownloadXmlTask.ChangeDownloadXmlStatus($"Nº da NFS-e Final inválida Empresa: {cnpj} - Municipio: {municipioName} - Inscrição: {inscricaoMun}");
                    return false;
                }
            }

            return true;
        }

        public string SignRequestNfSe(XmlDocument document, X509Certificate2 cert)
        {
            var signedXml = new SignedXml(document);
            // cert must carry its private key. Otherwise SigningKey is null and ComputeSignature
            // throws.
            signedXml.SigningKey = cert.PrivateKey;

            // An empty Uri makes the reference cover the whole document.
            var reference = new Reference { Uri = "" };

            // The enveloped transform leaves the Signature element itself out of the digest. The
            // true argument keeps XML comments in the transform's output.
            var env = new XmlDsigEnvelopedSignatureTransform(true);
            reference.AddTransform(env);

            // The C14N transform canonicalizes the content before it is hashed, so differences in
            // formatting do not change the digest.
            var c14 = new XmlDsigC14NTransform();
            reference.AddTransform(c14);

            var keyInfo = new KeyInfo();

            // The signer's X509 certificate is placed in KeyInfo, so a verifier can check the
            // signature with the public key.
            var keyInfoData = new KeyInfoX509Data(cert);

            keyInfo.AddClause(keyInfoData);

            signedXml.KeyInfo = keyInfo;

            signedXml.AddReference(reference);

            signedXml.ComputeSignature();

            var xmlSignature = signedXml.GetXml();
            // The signature is appended after ComputeSignature as the last child of the root.
            // ImportNode is needed because GetXml returns an element owned by a different
            // XmlDocument.
            document.DocumentElement.AppendChild(document.ImportNode(xmlSignature, true));

            // The caller's document is changed in place and also returned as a string.
            return document.OuterXml;
        }

        public void UserTls12()
        {
            try
            {
                // ServicePointManager settings apply process-wide, so this affects every later
                // HttpWebRequest, not only NFS-e calls. Any exception from the setter is ignored.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
                                                       | SecurityProtocolType.Tls11
                                                       | SecurityProtocolType.Tls12;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of phrase with SHA-1 and returns the 20-byte digest as Base64,
        /// which is always 28 characters, even for an empty phrase. A null phrase makes GetBytes
        /// throw.
        /// </summary>
        public string EncodeBase64Sha1(string phrase)
        {
            var encoding = new UTF8Encoding();
            var sha1Crypto = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(sha1Crypto.ComputeHash(encoding.GetBytes(phrase)));
        }
    }
}
