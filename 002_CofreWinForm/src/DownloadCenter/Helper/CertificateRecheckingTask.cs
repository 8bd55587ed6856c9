/*
 * Retries downloads for NSUs that were recorded as pending, one entry at a time. ListNsusDb loads
 * the entries from two DownloadData queries. RecheckingNsus finds each entry's certificate by CNPJ
 * and runs a CertificateConsultingHelper query flagged as a recheck. Documents it finds go to
 * CertificateConsultTask.ForeachCertReturn. Each entry is then removed or has its try count
 * raised. AddNsuDb queues new entries, and all storage goes through one lazily created
 * DownloadData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CofreWinForm.OldCodes;
using XmlLib.Helper;
using EnumXmlType = XmlLib.EnumXmlType;

namespace CofreWinForm.DownloadCenter.Helper
{
    public class CertificateRecheckingTask
    {
        /// <summary>
        /// Backing field for DownloadDataService; it stays null until the first access, and later
        /// calls on the same task object reuse that instance.
        /// </summary>
        private DownloadData _downloadDataService { get; set; } 

        /// <summary>
        /// Lazy loading service
        /// </summary>
        private DownloadData DownloadDataService
        {
            get
            {
                return _downloadDataService ?? (_downloadDataService = new DownloadData());
            }
        }
        
        /// <summary>
        /// Faz a recheck de erros na hora do download
        /// </summary>
        public void RecheckingNsus()
        {
            var listNsu = ListNsusDb();

            foreach (var missingNsu in listNsu)
            {
                // Locals are copied up front so the catch block can log the NSU and CNPJ even when
                // the failure happened before the certificate was found.
                var nsu = missingNsu.Nsu;
                var xmlType = missingNsu.XmlType;
                var nsuTry = missingNsu.Tries;
                var nsuDbId = missingNsu.Id;
                string certCnpj = missingNsu.CnpjCertificate;

                try
                {
                    // Certificates are matched by CNPJ string equality, and the first match in the
                    // loaded list wins.
                    var cert = Certificate.ListAllCertificatesData.FirstOrDefault(i => i.CNPJ == certCnpj);

                    // A missing certificate is not counted as a try: the entry is dropped at once,
                    // because no later pass could consult it either.
                    if (cert == null)
                    {
                        RemoveNsuFromDb(nsuDbId);

                        CofreWinForm.DownloadCenter.Logging.LogCertificates.InsertLogNsu(certCnpj, string.Empty,
                           xmlType, nsu, "Certificado não encontrado");
                        
                        continue;
                    }

                    var testeData = cert.BinaryText;
                    var testeSenha = cert.Password;

                    // Builds a single consult that starts at this entry's NSU with IsRechecking
                    // set, A3 and accounting integration off, then runs it for the entry's XML
                    // type.
                    var retonoDoc = new CertificateConsultingHelper(new CertConsultParameters()
                    {
                        ProxyConfiguration = new ProxyConfiguration(),
                        UtilitaryXmlManifestationEventsCTeMethods = new DownloadXml(),
                        XmlNFeDownload = new DownloadXml(),
                        CertificateCnpj = cert.CNPJ,
                        CertificateData = testeData,
                        DecryptPassword = testeSenha,
                        ExcludeFromSameCnpjBase = cert.ExcludeFromSameCNPJBase,
                        LastNSU = nsu,
                        IsConsultingFromA3 = false,
                        IsRechecking = true,
                        IsIntegracaoContabil = false
                    }).Consulting(xmlType);
                    

                    // An empty result is a failed try; the logged try value is the count read
                    // before ActionNoneDocFound updates it.
                    if (retonoDoc.LisDocs.Count == 0)
                    {
                        ActionNoneDocFound(nsuDbId, nsuTry);
                        CofreWinForm.DownloadCenter.Logging.LogCertificates.InsertLogNsu(cert.CNPJ, cert.CertName, xmlType, nsu, $"Doc não encontrado. try: {nsuTry}");
                        continue;
                    }
                    else
                    {
                        // The entry is removed only after ForeachCertReturn completes. If that
                        // call throws, the catch treats the entry as a failed try instead of
                        // losing it.
                        CertificateConsultTask.ForeachCertReturn(retonoDoc, xmlType, cert, nsu, false, DateTime.MinValue, true);
                        CofreWinForm.DownloadCenter.Logging.LogCertificates.InsertLogNsu(cert.CNPJ, cert.CertName, xmlType, nsu, $"Doc encontrado");
                        RemoveNsuFromDb(nsuDbId);
                    }
                }
                catch (Exception e)
                {
                    // Any exception follows the same retry rule as "no document", so a temporary
                    // failure uses up one of the entry's attempts.
                    ActionNoneDocFound(nsuDbId, nsuTry);
                    CofreWinForm.DownloadCenter.Logging.LogCertificates.InsertLogNsu(certCnpj, string.Empty,
                        xmlType, nsu, $"Error: {e.Message}. try: {nsuTry}");
                }

                // Waits 10 seconds between consults; the continue statements above skip it, so the
                // pause only follows a found document or an exception.
                Thread.Sleep(10000);
            }
        }

        public void RecheckingNsuDebug()
        {
            try
            {
                var cert = Certificate.ListAllCertificatesData.FirstOrDefault(i => i.CNPJ == "11222333000181");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public void AddNsuDb(List<long> listNsu, string cnpjCertificate, EnumXmlType xmlType)
        {
            foreach (var item in listNsu)
            {
                // NSUs are stored as 15-digit zero-padded strings, e.g. 12345 becomes
                // "000000000012345".
                var nsu = item.ToString().PadLeft(15, '0');
                AddNsuDb(nsu, cnpjCertificate, xmlType);
            }
        }

        /// <summary>
        /// Gives each entry two attempts: a new entry has Tries 0, and its first failure raises
        /// Tries to 1. On the second failure Tries is 1, so the entry is removed instead of raised
        /// to 2.
        /// </summary>
        private void ActionNoneDocFound(int nsuDbId, int nsuTry)
        {
            if (nsuTry == 1)
            {
                RemoveNsuFromDb(nsuDbId);
                return;
            }

            AddTryNsuDb(nsuDbId);
        }

        /// <summary>
        /// Recupera a lista de NSU's pendentes
        /// </summary>
        /// <returns></returns>
        private List<MissingNsu> ListNsusDb()
        {
            var list = new List<MissingNsu>();

            // trás a lista de erro dos últimos 3 dias
            list.AddRange(DownloadDataService.ListingNsu(0, DateTime.Now.AddHours(-72)));
            // lista de NSUs com timeout
            list.AddRange(DownloadDataService.ListingNsu(1, DateTime.Now.AddHours(-247)));

            // The two result sets are simply concatenated, first query first, with no merging of
            // entries that appear in both.
            return list;
        }

        /// <summary>
        /// Remove o NSU da lista de pendente
        /// </summary>
        /// <param name="nsuDbId"></param>
        private void RemoveNsuFromDb(int nsuDbId)
        {
            DownloadDataService.RemoveNsuById(nsuDbId);
        }

        /// <summary>
        /// Adiciona o try do NSU
        /// </summary>
        /// <param name="nsuDbId"></param>
        private void AddTryNsuDb(int nsuDbId)
        {
            var now = DateTime.Now;
            // Re-reads the stored row by id so the increment applies to the stored count rather
            // than to the copy held by the loop.
            var missingNsu = new DownloadData().GetMissingNsu(nsuDbId);
            missingNsu.Tries = missingNsu.Tries + 1;
            missingNsu.DtLastTry = now;
            DownloadDataService.UpdateMissingNsu(missingNsu);
        }

        /// <summary>
        /// Adiciona o Nsu
        /// </summary>
        /// <param name="nsu"></param>
        /// <param name="cnpjCertificate"></param>
        private void AddNsuDb(string nsu, string cnpjCertificate, EnumXmlType xmlType)
        {
            var now = DateTime.Now;

            // New entries start with Tries 0 and both dates set to the same instant, which
            // ActionNoneDocFound relies on to allow one retry.
            var missingNsu = new MissingNsu()
            {
                Nsu = nsu,
                CnpjCertificate = cnpjCertificate,
                XmlType = xmlType,
                Tries = 0,
                DtCreated = now,
                DtLastTry = now,
                TryMessage = string.Empty
            };

            DownloadDataService.AddNsu(missingNsu);
        }
    }
}
