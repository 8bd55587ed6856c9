namespace CofreWinForm.DownloadCenter
{
    using static Data.info;
    using Helper;
    using Logging;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Timers;
    using System.Xml;
    using XmlLib;
    using XmlLib.Helper;
    using XmlLib.NFe;
    using Timer = System.Timers.Timer;

    /// <summary>
    /// The download centre's main job: each valid certificate asks SEFAZ (NFeDistribuicaoDFe,
    /// CTeDistribuicaoDFe) for the documents after the last NSU it received, every
    /// IntervalInMinutesOfConsultNFeCert minutes. Full NF-e and CT-e are saved, NF-e summaries
    /// (resNFe) are queued for the manifestation that makes SEFAZ distribute the full NF-e, events
    /// are stored, and NSUs missing from an answer are left for CertificateRecheckingTask.
    /// </summary>
    internal static class CertificateConsultTask
    {
        internal static Timer timerConsultingCertificate;

        /// <summary>
        /// How often the timer looks for certificates due for a consult.
        /// </summary>
        internal static double IntervalOfConsultingCertificate = 60000;

        internal static void InitiateConsultingCertificateTimer()
        {
            DownloadXmlTask.ChangeDownloadXmlStatus(MessageCenter.MessageStartingConsultAutomatic);
            // One round at a time: the timer is started again when a round ends.
            timerConsultingCertificate = new Timer { Interval = IntervalOfConsultingCertificate, AutoReset = false };
            timerConsultingCertificate.Elapsed += timerConsultingCertificate_Elapsed;
            timerConsultingCertificate.Start();
        }

        private static void timerConsultingCertificate_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                ConsultingCertificates();
                new CertificateRecheckingTask().RecheckingNsus();
            }
            catch (Exception ex)
            {
                DownloadXmlTask.ChangeDownloadXmlStatus(MessageCenter.MessageErrorConsultConsult + " " + Utility.TrimAndEnsureMaximumLength(ex.Message, 90));
            }
            finally
            {
                timerConsultingCertificate.Start();
            }
        }

        /// <summary>
        /// Consults the certificates whose last consult is older than the configured interval, for
        /// the document types set for each.
        /// </summary>
        private static void ConsultingCertificates()
        {
            if (!ConfigDownCenter.ConsultNFesByCertActive)
            {
                DownloadXmlTask.ChangeDownloadXmlStatus(MessageCenter.MessageConsultPaused);
                return;
            }

            if (!int.TryParse(ConfigDownCenter.IntervalInMinutesOfConsultNFeCert, out var intervalInMinutes))
                intervalInMinutes = 60;

            foreach (var cert in DownloadData.ListingCertificatesForConsult(DateTime.Now))
            {
                if (cert.LastVerification.AddMinutes(intervalInMinutes) > DateTime.Now)
                    continue;

                var documentTypes = ConfigDownCenter.GettingCertificateDocumentTypesToList(cert.CNPJ);
                if (Utility.ConsultNfe(documentTypes))
                    ConsultingCertificate(cert, EnumXmlType.NFe);
                if (Utility.ConsultCte(documentTypes))
                    ConsultingCertificate(cert, EnumXmlType.CTe);

                DownloadData.UpdateCertificateVerification(cert.CertificateID, DateTime.Now);
            }

            DownloadXmlTask.ChangeDownloadXmlStatus(MessageCenter.MessageWaitConsultCertificate);
        }

        /// <summary>
        /// Asks for the documents after the saved NSU until SEFAZ has no more (cStat 137, or the
        /// last NSU reached), saving the NSU after each answer. A rejection is logged and the next
        /// round starts again from the saved NSU.
        /// </summary>
        private static void ConsultingCertificate(Certificate cert, EnumXmlType xmlType)
        {
            DownloadXmlTask.ChangeDownloadXmlStatus($"{MessageCenter.MessageConsultNfeCertificate} {cert.CertName} ({xmlType})");
            var nsu = SelectCertLastNsu(cert, xmlType, false);
            var retroactiveDate = GetRetroactiveDate(cert.CNPJ, nsu, false);

            try
            {
                CertConsultReturn ret;
                do
                {
                    ret = new CertificateConsultingHelper(new CertConsultParameters
                    {
                        ProxyConfiguration = new ProxyConfiguration(),
                        UtilitaryXmlManifestationEventsCTeMethods = new DownloadXml(),
                        XmlNFeDownload = new DownloadXml(),
                        CertificateCnpj = cert.CNPJ,
                        CertificateData = cert.BinaryText,
                        DecryptPassword = cert.Password,
                        ExcludeFromSameCnpjBase = cert.ExcludeFromSameCNPJBase,
                        LastNSU = nsu,
                        IsConsultingFromA3 = false,
                        IsRechecking = false,
                        IsIntegracaoContabil = ConfigDownCenter.GettingCnpjIntegrationContabilSefazRs(cert.CNPJ)
                    }).Consulting(xmlType);

                    ForeachCertReturn(ret, xmlType, cert, nsu, false, retroactiveDate, false);

                    LogCertificates.InsertLogNsu(cert.CNPJ, cert.CertName, xmlType, nsu, $"cStat: {ret.CStat} - {ret.XMotivo}. Docs: {ret.LisDocs.Count}. ultNSU: {ret.UltNSU}");
                    nsu = ret.UltNSU;
                    SaveCertLastNsu(cert, xmlType, false, nsu);
                }
                while (ret.CStat == 138 && ret.UltNSU != ret.MaxNSU);
            }
            catch (Exception e)
            {
                LogCertificates.InsertLogNsu(cert.CNPJ, cert.CertName, xmlType, nsu, $"{MessageCenter.MessageErrorConsultConsult} {e.Message}");
                DownloadXmlTask.ChangeDownloadXmlStatus($"{MessageCenter.MessageErrorConsultConsult} {Utility.TrimAndEnsureMaximumLength(e.Message, 90)}");
            }
        }

        /// <summary>
        /// Handles the documents of one answer: summaries are queued for manifestation, full NF-e
        /// and CT-e saved, events stored. Documents issued before retroactiveDate are skipped.
        /// Outside a recheck, the NSUs missing between nsu (the one asked after) and the documents,
        /// and those of documents that fail, are recorded to be asked again.
        /// </summary>
        internal static void ForeachCertReturn(CertConsultReturn ret, EnumXmlType xmlType, Certificate cert, string nsu, bool isFromA3,
            DateTime retroactiveDate, bool isRechecking)
        {
            if (!isRechecking)
            {
                var missing = new List<long>();
                var previous = Convert.ToInt64(nsu);
                foreach (var docNsu in ret.LisDocs.Select(i => Convert.ToInt64(i.NSU)).OrderBy(i => i))
                {
                    // The first consult (NSU 0) starts wherever SEFAZ's documents start.
                    if (previous > 0)
                    {
                        for (var missingNsu = previous + 1; missingNsu < docNsu; missingNsu++)
                            missing.Add(missingNsu);
                    }

                    previous = docNsu;
                }

                if (missing.Count > 0)
                    new CertificateRecheckingTask().AddNsuDb(missing, cert.CNPJ, xmlType);
            }

            var downloadXml = new DownloadXml();
            foreach (var doc in ret.LisDocs.OrderBy(i => i.NSU))
            {
                try
                {
                    if (doc.Schema.StartsWith("resNFe"))
                    {
                        QueuingSummary(doc.Xml, cert, retroactiveDate);
                    }
                    else if (doc.Schema.StartsWith("procNFe") || doc.Schema.StartsWith("procCTe"))
                    {
                        SavingDocument(doc.Xml, cert, isFromA3, retroactiveDate);
                    }
                    else if (doc.Schema.StartsWith("resEvento") || doc.Schema.StartsWith("procEvento"))
                    {
                        downloadXml.InsertOrUpdateEvents(doc.Xml, doc.Schema.StartsWith("procEvento"), nsu, cert.CNPJ, isFromA3);
                        downloadXml.SendEventToCloudAndSaveInFolder(doc.Xml, cert.CNPJ);
                    }
                }
                catch (Exception e) when (!isRechecking)
                {
                    // A document that fails is asked for again by its NSU (CertificateRecheckingTask).
                    LogCertificates.InsertLogNsu(cert.CNPJ, cert.CertName, xmlType, doc.NSU, e.Message);
                    new CertificateRecheckingTask().AddNsuDb(new List<long> { Convert.ToInt64(doc.NSU) }, cert.CNPJ, xmlType);
                }
            }
        }

        /// <summary>
        /// Puts the NF-e of a summary (resNFe) in the download queue, where the manifestation
        /// queue (DownloadXmlTask) finds it; a key already queued is left as it is.
        /// </summary>
        private static void QueuingSummary(string xml, Certificate cert, DateTime retroactiveDate)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            var ns = new XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
            Func<string, string> text = name => xmlDoc.SelectSingleNode("/nfe:resNFe/nfe:" + name, ns)?.InnerText;

            var key = text("chNFe");
            var emission = DateTime.Parse(text("dhEmi"), CultureInfo.InvariantCulture);
            if (emission < retroactiveDate)
                return;

            DownloadXml.AddDownloadXml(new DownloadXml
            {
                XmlKey = key,
                CertificateID = cert.CertificateID,
                CertCnpj = cert.CNPJ,
                DateEmissaoNFe = emission,
                // The key holds series (positions 23-25) and number (26-34).
                SerieNFe = Convert.ToInt32(key.Substring(22, 3)).ToString(),
                NumNFe = Convert.ToInt32(key.Substring(25, 9)).ToString(),
                ValorNFe = text("vNF"),
                SituacaoNFe = text("cSitNFe"),
                RzEmit = text("xNome"),
                CNPJEmit = text("CNPJ") ?? text("CPF"),
                IEemit = text("IE"),
                CNPJDest = cert.CNPJ,
                DateOfAdd = DateTime.Now
            });
            DownloadXmlTask.ChangeDownloadXmlStatus(string.Format(MessageCenter.MessageAddKeyQueueDownload, Utility.TrimAndEnsureMaximumLength(key, 20)));
        }

        /// <summary>
        /// Saves a full NF-e or CT-e: a key already queued (from its summary) is completed, any
        /// other document is added as downloaded.
        /// </summary>
        private static void SavingDocument(string xml, Certificate cert, bool isFromA3, DateTime retroactiveDate)
        {
            var document = (DownloadXml)XmlNfe.GetXml(xml, out _, new DownloadXml { CertCnpj = cert.CNPJ });
            if (document.DateEmissaoNFe < retroactiveDate)
                return;

            var saveDirectly = !DownloadData.XmlExistsOnBase(document.XmlKey);
            document.CertificateID = cert.CertificateID;
            document.CertCnpj = cert.CNPJ;
            document.DateOfAdd = DateTime.Now;
            var isRs = ConfigDownCenter.GettingCnpjIntegrationContabilSefazRs(cert.CNPJ);

            if (DownloadXmlTask.SaveXmlInFolderAndSqLite(xml, document.XmlKey, cert.CertificateID, false, saveDirectly, cert.CNPJ, isFromA3, isRs, document))
            {
                XmlLib.DownloadCount.DownloadCounting.SuccessCount(MyInformation.sessionGuid, cert.CNPJ, document.XmlKey, 1, false, 1);
                DownloadXmlTask.ChangeDownloadXmlStatus(string.Format(MessageCenter.MessageXmlSavedSuccess, document.XmlKey));
            }
        }

        /// <summary>
        /// The last NSU received for the certificate and document type ("0" before the first
        /// consult).
        /// </summary>
        internal static string SelectCertLastNsu(Certificate cert, EnumXmlType xmlType, bool isFromA3)
        {
            var value = string.Empty;
            return ConfigDownCenter.GettingValue(LastNsuKey(cert, xmlType, isFromA3), ref value, "0");
        }

        internal static void SaveCertLastNsu(Certificate cert, EnumXmlType xmlType, bool isFromA3, string nsu)
        {
            var value = string.Empty;
            ConfigDownCenter.SettingValue(LastNsuKey(cert, xmlType, isFromA3), nsu, ref value);
        }

        private static string LastNsuKey(Certificate cert, EnumXmlType xmlType, bool isFromA3)
        {
            return $"{cert.CNPJ}.LastNsu.{xmlType}" + (isFromA3 ? ".A3" : string.Empty);
        }

        /// <summary>
        /// The oldest issue date taken from a consult: on the first consult of a certificate (NSU
        /// 0) its retroactive date (for an A3 certificate, the last 10 days); later consults take
        /// whatever is new.
        /// </summary>
        internal static DateTime GetRetroactiveDate(string cnpj, string lastNsu, bool isFromA3)
        {
            if (!string.IsNullOrEmpty(lastNsu) && Convert.ToInt64(lastNsu) > 0)
                return DateTime.MinValue;

            if (isFromA3)
                return DateTime.Today.AddDays(-10);

            return DateTime.Parse(ConfigDownCenter.GettingCertificateRetroactiveDate(cnpj));
        }
    }
}
