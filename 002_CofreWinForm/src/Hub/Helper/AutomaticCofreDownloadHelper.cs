/*
 * Polls a remote service for S3 keys of fiscal XML documents that are newer than a watermark kept
 * per document type, downloads each object, works out which hub companies (by CNPJ) it belongs to,
 * saves one copy per match and can render a DANFE/DACTE from it. The V2 path first queues keys in
 * a local SQLite table, then drains that table in batches with parallel downloads, writing
 * progress into each row; the older path downloads each key as soon as it is listed. ListCnpjsHub
 * must be filled by RefreshListCnpjsHub before any XML is classified, and IsV2 changes both how
 * keys are handled and how watermarks are stored. Watermarks live in HubDataConfig, and
 * GetBackConsultDt moves all of them back three days once the last move is more than a day old.
 * For S3 errors, AccessDenied and NoSuchKey end a key as done; any other S3 code makes the key
 * retry every 10 seconds, and ExpiredToken first refreshes credentials.
 */
using AWSHelper;
using CofreWinForm.AWSFactory;
using CofreWinForm.DownloadCenter.DanfeDacte;
using CofreWinForm.Hub.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using XmlLib.Helper;
using XmlLib.Interfaces;
using EnumXmlType = XmlLib.EnumXmlType;
using IXmlMongoDB = XmlLib.IXmlMongoDB;

namespace CofreWinForm.Hub.Helper
{
    public class AutomaticCofreDownloadHelper
    {
        /// <summary>
        /// Page size for the key query; a page that comes back with 500 keys makes
        /// GetMongoDbAwsS3KeysXmlType ask for the next page.
        /// </summary>
        private static int TakeDefault => 500;

        private static List<string> LastClientCnpjsForSavingFile { get; set; }

        /// <summary>
        /// CNPJs of the hub companies, rebuilt by RefreshListCnpjsHub and read by IdentifyCnpjs. It
        /// is null until the first refresh, and a foreach over null throws, so classification needs
        /// a refresh first.
        /// </summary>
        private static List<string> ListCnpjsHub { get; set; }

        /// <summary>
        /// Set to true on every pass of the V2 loop; when true, listed keys go into the SQLite
        /// queue and saved watermarks are moved back 3 minutes.
        /// </summary>
        public static bool IsV2 { get; set; }

        /// <summary>
        /// True: Roda para sempre.
        /// </summary>
        public static bool RepeaterMethod => true;
        /// <summary>
        /// Runs the table setup, the watermark rewind check and one round of key listing without
        /// the loop. It neither sets IsV2 nor refreshes the company list, so its behaviour depends
        /// on the state left by earlier calls.
        /// </summary>
        public static void AutomaticCofreDownloadV2Test()
        {
            AutoDownSqLiteHelper.CreateAutoDownTable();
            GetBackConsultDt();
            GetMongoDbAwsS3KeysService();
        }

        /// <summary>
        /// Endless V2 worker: prepare the SQLite table once, then on each pass list new keys into
        /// the queue, drain the queue, sleep 15 minutes and check whether the watermarks need
        /// rewinding.
        /// </summary>
        public static void AutomaticCofreDownloadV2()
        {
            AutoDownSqLiteHelper.CreateAutoDownTable();
            AutoDownSqLiteHelper.CleanAndShrink();
            while (RepeaterMethod)
            {
                try
                {
                    IsV2 = true;
                    // The flag is read again on every pass, so turning automatic download on or
                    // off takes effect after at most one 15-minute sleep.
                    if (!HubDataConfig.AutomaticCofreDownload)
                    {
                        BreakForNext();
                        continue;
                    }

                    // The company list is refreshed before the queue is drained because
                    // IdentifyCnpjs, called for each downloaded file, matches against it.
                    RefreshListCnpjsHub();
                    GetMongoDbAwsS3KeysService();
                    SaveXmlOnDisk();
                    BreakForNext();
                    // The rewind runs after the sleep, so the next pass lists keys starting from
                    // the rewound watermarks.
                    GetBackConsultDt();
                }
                catch (Exception ex)
                {
                    SaveOnFolderHelper.WriteTextLogDownloadAutomatic("Error on AutomaticCofreDownloadV2 - " + DateTime.Now.ToString("s") + " - M: " + ex.Message + ", ST: " + ex.StackTrace);
                    Console.WriteLine(ex.Message);
                    // Any failure in a pass, such as a queue insert that throws in
                    // ProcessAutoDownFile, is logged and followed by a 15-minute wait instead of
                    // the normal BreakForNext.
                    Thread.Sleep(900 * 1000); // timeout 15min
                }
            }
        }

        /// <summary>
        /// Drains the SQLite queue 30 rows at a time. A batch of exactly 30 means more rows may be
        /// waiting, so another batch is fetched; a batch of 29 or fewer ends the drain. For
        /// example, batches of 30 and 30 lead to a third query, and if that returns 5 rows the
        /// method returns after they are processed.
        /// </summary>
        public static void SaveXmlOnDisk()
        {
            int takeFile = 30;
            bool existItemAtList;

            do
            {
                var list = AutoDownSqLiteHelper.ListingAutoDownFile(takeFile);
                existItemAtList = list.Count >= takeFile;

                // Up to 10 rows download at once; each call updates its own row, so no state is
                // shared between the parallel calls apart from the static company list and
                // configuration.
                Parallel.ForEach(list,
                 new ParallelOptions { MaxDegreeOfParallelism = 10 },
                 DownloadSingleFileAwsS3V2);
            }
            while (existItemAtList);
        }

        /// <summary>
        /// Older loop: keys are downloaded inline while they are listed. After an error it logs and
        /// starts the next pass at once, with no sleep.
        /// </summary>
        [Obsolete("Use AutomaticCofreDownloadV2 instead")]
        public static void AutomaticCofreDownload()
        {
            while (RepeaterMethod)
            {
                try
                {
                    if (!HubDataConfig.AutomaticCofreDownload)
                    {
                        BreakForNext();
                        continue;
                    }
                    RefreshListCnpjsHub();
                    GetMongoDbAwsS3KeysService();
                    BreakForNext();
                }
                catch (Exception ex)
                {
                    SaveOnFolderHelper.WriteTextLogDownloadAutomatic("Error on AutomaticCofreDownload - " + DateTime.Now.ToString("s") + " - M: " + ex.Message + ", ST: " + ex.StackTrace);

                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Older per-key download with a text log instead of queue rows. Only the listing step in
        /// ProcessAutoDownFile calls it, and only when IsV2 is false.
        /// </summary>
        private static void DownloadSingleFileAwsS3(string awsS3Key)
        {
            if (string.IsNullOrEmpty(awsS3Key))
            {
                return;
            }

            SaveOnFolderHelper.WriteTextLogDownloadAutomatic("Trying Saving - " + DateTime.Now.ToString("s") + " - S3Key: " + awsS3Key);

            // The key is retried until it succeeds or hits a terminal S3 code. A failure that is not
            // an S3 error ends its attempt.
            while (true)
            {
                try
                {
                    string xmlFile;
                    using (var responseStream = AWS.S3Files.DownloadStream(awsS3Key))
                    {
                        // The whole object is read into one string; StreamReader uses UTF-8 by
                        // default and switches encoding if it finds a byte order mark.
                        xmlFile = new StreamReader(responseStream).ReadToEnd();
                    }

                    List<string> listaCnpjs = IdentifyCnpjs(xmlFile, out var documentType);


                    // A file that matches no hub company is still saved once, with a null CNPJ,
                    // when it is an event; any other type is only logged as skipped.
                    if (listaCnpjs.Count == 0)
                    {
                        if (documentType == EnumXmlType.EVENT)
                        {
                            var sh = new SaveOnFolderHelper(xmlFile, null);
                            sh.SaveXmlOnFolder(out _);
                        }
                        
                        SaveOnFolderHelper.WriteTextLogDownloadAutomatic("Skip Save File. None Cnpj HuB - " + DateTime.Now.ToString("s") + " - S3Key:$ " + awsS3Key);
                    }

                    // One copy is saved per entry in the list. A company that matches two roles,
                    // for example both emitter and receiver, appears twice and is saved twice.
                    foreach (string cnpj in listaCnpjs)
                    {
                        SaveOnFolderHelper saveOnFolderHelper = new SaveOnFolderHelper(xmlFile, cnpj);

                        string pathFile = saveOnFolderHelper.SaveXmlOnFolder(out string uniqueFolderId);

                        SaveOnFolderHelper.WriteTextLogDownloadAutomatic($"SUCCESS - {DateTime.Now:s} - Save File - S3Key: {awsS3Key}, Path: {uniqueFolderId}");

                        // A DANFE failure is caught per copy, so it does not count as a download
                        // failure and does not cause the key to be retried.
                        try
                        {
                            if (HubDataConfig.AutomaticDanfe && ! string.IsNullOrEmpty(pathFile))
                            {
                                DanfeDacteHelper danfeDacteHelper = new DanfeDacteHelper();

                                danfeDacteHelper.GenerateDanfeDacteSingleFile(pathFile, isHubAutomatic: true, hubSavedPath: uniqueFolderId);
                            }
                        }
                        catch (Exception ex)
                        {
                            SaveOnFolderHelper.WriteTextLogDownloadAutomatic("ERROR Generate Danfe - S3Key:$ " + awsS3Key + " $/ Message: " + ex.Message);
                        }
                    }

                }
                catch (Amazon.S3.AmazonS3Exception s3Ex)
                {
                    SaveOnFolderHelper.WriteTextLogDownloadAutomatic("ERROR Catch Save File - S3Key:$ " + awsS3Key + " $/ Message: " + s3Ex.Message + "  $/ CODE: " + s3Ex.ErrorCode);

                    bool consider_success = false;

                    // AccessDenied and NoSuchKey break out of the loop as if the key had
                    // succeeded, so the key is not retried.
                    if (s3Ex.ErrorCode == "AccessDenied")
                    {
                        consider_success = true;
                    }
                    else if (s3Ex.ErrorCode == "NoSuchKey")
                    {
                        consider_success = true;
                    }
                    else if (s3Ex.ErrorCode == "ExpiredToken")
                    {
                        // After a credential refresh the same key is retried after the 10-second
                        // sleep. If the refresh itself fails, that is logged and the retry still
                        // happens.
                        try
                        {
                            AWS.Credentials.ContextRefresh();
                            AWS.S3Files.ContextRefresh();
                        }
                        catch (Exception)
                        {
                            SaveOnFolderHelper.WriteTextLogDownloadAutomatic("ERROR Save File - S3Key:$ " + awsS3Key + " $/ Message: " + s3Ex.Message + "  $/ CODE: " + s3Ex.ErrorCode);
                        }
                    }

                    if (consider_success)
                    {
                        break;
                    }
                    else
                    {
                        // Every S3 code other than the two terminal ones waits 10 seconds and
                        // tries the same key again, with no limit on attempts.
                        Thread.Sleep(10000); // timeout 10s
                    }

                    continue;
                }
                catch (Exception exception3)
                {
                    SaveOnFolderHelper.WriteTextLogDownloadAutomatic("ERROR Save File - S3Key:$ " + awsS3Key + " $/ Message: " + exception3.Message);
                }
                // Reached after a successful pass or a non-S3 exception; either way this key is
                // finished.
                break;
            }

        }

        /// <summary>
        /// Processes one queued row: marks it as in progress, downloads and classifies the XML,
        /// saves per matching company, records up to two saved paths, and writes the outcome back
        /// to SQLite. Runs in parallel from SaveXmlOnDisk.
        /// </summary>
        public static void DownloadSingleFileAwsS3V2(AutomaticDownloadFile autoDownFile)
        {
            string awsS3Key = autoDownFile.S3Path;

            if (string.IsNullOrEmpty(awsS3Key))
            {
                return;
            }

            autoDownFile.Comment = "Trying Saving...";
            // The row gets its in-progress comment before the download starts, so a row left in
            // this state shows an attempt that did not reach an update.
            AutoDownSqLiteHelper.InsertUpdateAutoDownFile(autoDownFile, update: true, checkIfSuccess: false);

            while (true)
            {
                try
                {
                    string xmlFile;

                    using (var responseStream = AWS.S3Files.DownloadStream(awsS3Key))
                    {
                        xmlFile = new StreamReader(responseStream).ReadToEnd();
                    }

                    List<string> listaCnpjs = IdentifyCnpjs(xmlFile, out var documentType);

                    if (listaCnpjs.Count == 0)
                    {
                        if (documentType == EnumXmlType.EVENT)
                        {
                            var sh = new SaveOnFolderHelper(xmlFile, null);
                            sh.SaveXmlOnFolder(out _);
                        }

                        // Execution continues after this update. With an empty company list the
                        // loop below adds nothing, both saved paths become empty, and the row is
                        // updated a second time with "Success".
                        AutoDownSqLiteHelper.UpdateSuccessAutoDownFile(autoDownFile, "Skip Save File. None Cnpj HuB");
                    }

                    var listPathSaved = new List<string>();

                    foreach (string cnpj in listaCnpjs)
                    {
                        SaveOnFolderHelper saveOnFolderHelper = new SaveOnFolderHelper(xmlFile, cnpj);

                        string pathFile = saveOnFolderHelper.SaveXmlOnFolder(out string uniqueFolderId);

                        SaveOnFolderHelper.WriteTextLogDownloadAutomatic($"SUCCESS - {DateTime.Now:s} - Save File - S3Key: {awsS3Key}, Path: {uniqueFolderId}");
                        // Paths are collected in save order so the first two can be stored on the
                        // row.
                        listPathSaved.Add(pathFile);

                        try
                        {
                            // DANFE/DACTE is only generated for NFe, NFCe and CTe; for any other
                            // type the file is only saved.
                            var canGenerateDanfe =
                                saveOnFolderHelper.XmlType == EnumXmlType.NFe ||
                                saveOnFolderHelper.XmlType == EnumXmlType.NFCe ||
                                saveOnFolderHelper.XmlType == EnumXmlType.CTe;

                            if (HubDataConfig.AutomaticDanfe && ! string.IsNullOrEmpty(pathFile) && canGenerateDanfe)
                            {
                                DanfeDacteHelper danfeDacteHelper = new DanfeDacteHelper();
                                danfeDacteHelper.GenerateDanfeDacteSingleFile(pathFile, isHubAutomatic: true, hubSavedPath: uniqueFolderId);
                            }
                        }
                        catch (Exception ex)
                        {
                            SaveOnFolderHelper.WriteTextLogDownloadAutomatic("ERROR Generate Danfe - S3Key:$ " + awsS3Key + " $/ Message: " + ex.Message);
                        }
                    }

                    // Only the first two paths are recorded. A third or later copy is written to
                    // disk but does not appear on the row.
                    autoDownFile.SavedPath1 = listPathSaved.Count >= 1 ? listPathSaved[0] : string.Empty;
                    autoDownFile.SavedPath2 = listPathSaved.Count >= 2 ? listPathSaved[1] : string.Empty;
                    AutoDownSqLiteHelper.UpdateSuccessAutoDownFile(autoDownFile, "Success");
                }
                catch (Amazon.S3.AmazonS3Exception s3Ex)
                {
                    bool consider_success = false;

                    if (s3Ex.ErrorCode == "AccessDenied")
                    {
                        consider_success = true;
                    }
                    else if (s3Ex.ErrorCode == "NoSuchKey")
                    {
                        consider_success = true;
                    }
                    else if (s3Ex.ErrorCode == "ExpiredToken")
                    {
                        try
                        {
                            AWS.Credentials.ContextRefresh();
                            AWS.S3Files.ContextRefresh();
                        }
                        catch (Exception) {}
                    }

                    if (consider_success)
                    {
                        // Terminal S3 codes mark the row as successful, with the code kept in the
                        // comment, so it is not listed for download again.
                        AutoDownSqLiteHelper.UpdateSuccessAutoDownFile(autoDownFile, $"S3 Error that is consider success. Code: {s3Ex.ErrorCode}");
                        break;
                    }

                    // For every other S3 code the error is written to the row before the 10-second
                    // wait, and the same row is retried in place.
                    autoDownFile.Comment = $"Error Save File - Message: {s3Ex.Message} CODE: {s3Ex.ErrorCode}";
                    AutoDownSqLiteHelper.InsertUpdateAutoDownFile(autoDownFile, update: true, checkIfSuccess: false);

                    Thread.Sleep(10000); // timeout 10s
                    continue;
                }
                catch (Exception exception3)
                {
                    // Non-S3 failures, such as a parse error, end this attempt: the row keeps the
                    // message and stays pending for a later pass.
                    autoDownFile.Comment = $"ERROR Save File - Message: {exception3.Message}";
                    AutoDownSqLiteHelper.InsertUpdateAutoDownFile(autoDownFile, update: true, checkIfSuccess: false);
                }
                // Leaves the retry loop after a success or a non-S3 failure.
                break;
            }

        }
        /// <summary>
        /// Runs the V2 save and DANFE steps on an XML string held in memory instead of an S3
        /// object, writing errors to the console and touching no queue row. Like the real path, it
        /// needs ListCnpjsHub to be filled.
        /// </summary>
        public static void DownloadSingleFileAwsS3V2Test(string fullXml)
        {
            while (true)
            {
                try
                {
                    List<string> listaCnpjs = IdentifyCnpjs(fullXml, out var documentType);

                    var listPathSaved = new List<string>();

                    foreach (string cnpj in listaCnpjs)
                    {
                        SaveOnFolderHelper saveOnFolderHelper = new SaveOnFolderHelper(fullXml, cnpj);

                        string pathFile = saveOnFolderHelper.SaveXmlOnFolder(out string uniqueFolderId);

                        listPathSaved.Add(pathFile);

                        try
                        {
                            var canGenerateDanfe =
                                saveOnFolderHelper.XmlType == EnumXmlType.NFe ||
                                saveOnFolderHelper.XmlType == EnumXmlType.NFCe ||
                                saveOnFolderHelper.XmlType == EnumXmlType.CTe;

                            if (HubDataConfig.AutomaticDanfe && !string.IsNullOrEmpty(pathFile) && canGenerateDanfe)
                            {
                                DanfeDacteHelper danfeDacteHelper = new DanfeDacteHelper();
                                danfeDacteHelper.GenerateDanfeDacteSingleFile(pathFile, isHubAutomatic: true, hubSavedPath: uniqueFolderId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                catch (Amazon.S3.AmazonS3Exception s3Ex)
                {
                    bool consider_success = false;

                    if (s3Ex.ErrorCode == "AccessDenied")
                    {
                        consider_success = true;
                    }
                    else if (s3Ex.ErrorCode == "NoSuchKey")
                    {
                        consider_success = true;
                    }
                    else if (s3Ex.ErrorCode == "ExpiredToken")
                    {
                        try
                        {
                            AWS.Credentials.ContextRefresh();
                            AWS.S3Files.ContextRefresh();
                        }
                        catch (Exception ex2)
                        {
                            Console.WriteLine(ex2.Message);
                        }
                    }

                    if (consider_success)
                    {
                        Console.WriteLine("asdad");
                        break; // consider success
                    }

                    Thread.Sleep(10 * 1000); // timeout 10s
                    continue;
                }
                catch (Exception exception3)
                {
                    Console.WriteLine(exception3.Message);
                }
                break;
            }

        }



        /// <summary>
        /// Reads the XML type and the CNPJs of its parties through XmlHelper.IsXmlValid, then adds
        /// each hub CNPJ once for every role it fills that the configuration enables. Example: an
        /// NFe whose emitter and receiver are both hub company X, with both NFe flags on, returns
        /// [X, X]. Types without a case here return an empty list. Duplicates are kept, and each
        /// one leads to its own saved copy.
        /// </summary>
        private static List<string> IdentifyCnpjs(string fullXml, out EnumXmlType documentType)
        {
            List<string> hubCompanyList = new List<string>();

            XmlHelper.IsXmlValid(fullXml, out string sessionGuidCheck, out IXmlMongoDB xmlMongo, out EnumXmlType returnType);

            documentType = returnType;

            foreach (string cnpj in ListCnpjsHub)
            {
                switch (returnType)
                {
                    case EnumXmlType.NFe:
                        hubCompanyList.AddRange(NfeNfceOnHubList(HubDataConfig.DownloadNfeEmit, HubDataConfig.DownloadNfeDest, xmlMongo, cnpj));
                        break;

                    case EnumXmlType.CTe:
                        hubCompanyList.AddRange(CteOnHubList(HubDataConfig.DownloadCteEmit, HubDataConfig.DownloadCteDest, HubDataConfig.DownloadCteRem, HubDataConfig.DownloadCteTom, xmlMongo, cnpj));
                        break;

                    // NFSe reuses the NFe/NFCe role check with the single NFSe flag for both
                    // roles, so emitter and receiver are both accepted when that flag is on.
                    case EnumXmlType.NFSe:
                        hubCompanyList.AddRange(NfeNfceOnHubList(HubDataConfig.DownloadNfse, HubDataConfig.DownloadNfse, xmlMongo, cnpj));
                        break;

                    // NFCe and CFe only match on the emitter.
                    case EnumXmlType.NFCe:
                        if (HubDataConfig.DownloadNfce && cnpj == xmlMongo.CnpjEmit)
                        {
                            hubCompanyList.Add(cnpj);
                        }
                        break;

                    case EnumXmlType.CFe:
                        if (HubDataConfig.DownloadCfe && cnpj == xmlMongo.CnpjEmit)
                        {
                            hubCompanyList.Add(cnpj);
                        }
                        break;

                    case EnumXmlType.EVENT:

                        // Events are parsed again per hub CNPJ, because the company is found from
                        // the event's own fields rather than from the parsed party data.
                        var eventHubCnpjList = ExtractCnpjsFromEvents(cnpj, fullXml);

                        hubCompanyList.AddRange(eventHubCnpjList);
                        break;
                }
            }

            return hubCompanyList;
        }
        /// <summary>
        /// Gathers candidate CNPJs from an NFe or CTe event document: the issuer taken from the
        /// access key, the event's CNPJ, and the CNPJDest of the return element. It then keeps only
        /// those equal to cnpjHub. The same CNPJ can pass more than once, for example as both key
        /// issuer and event author.
        /// </summary>
        private static List<string> ExtractCnpjsFromEvents(string cnpjHub, string fullXml)
        {
            var xmlCnpjsList = new List<string>();
            var xDoc = new System.Xml.XmlDocument();

            xDoc.LoadXml(fullXml);

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xDoc.NameTable);
            // Each prefix is an alias: both NFe prefixes point to the same namespace, and so do
            // both CTe prefixes, so only the XPath prefix changes between the NFe and CTe
            // searches.
            namespaceManager.AddNamespace("procEventoNFe", "http://www.portalfiscal.inf.br/nfe");
            namespaceManager.AddNamespace("retEvento", "http://www.portalfiscal.inf.br/nfe");
            namespaceManager.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
            namespaceManager.AddNamespace("retEventoCTe", "http://www.portalfiscal.inf.br/cte");

            var elementNameInfEvent = "procEventoNFe";
            var secondaryElementName = "retEvento";
            var elementNameKey = "chNFe";

            XmlNode infEventNode = xDoc.SelectSingleNode($"//{elementNameInfEvent}:infEvento", namespaceManager);

            // If no NFe event info is found, the search switches to the CTe namespace and to the
            // chCTe key element.
            if (infEventNode == null)
            {
                elementNameInfEvent = "procEventoCTe";
                elementNameKey = "chCTe";
                infEventNode = xDoc.SelectSingleNode($"//{elementNameInfEvent}:infEvento", namespaceManager);
            }

            if (infEventNode != null)
            {
                // These expressions start with //, so they search the whole document from its
                // root, not only the subtree of infEventNode.
                string xmlKey = infEventNode.SelectSingleNode($"//{elementNameInfEvent}:{elementNameKey}", namespaceManager)?.InnerText;
                string cnpjEvent = infEventNode.SelectSingleNode($"//{elementNameInfEvent}:CNPJ", namespaceManager)?.InnerText;

                // A missing or short key gives null and adds nothing to the list.
                string cnpjByKey = GetCnpjFromKey(xmlKey);
                if (!string.IsNullOrWhiteSpace(cnpjByKey))
                {
                    xmlCnpjsList.Add(cnpjByKey);
                }

                if (!string.IsNullOrWhiteSpace(cnpjEvent))
                {
                    xmlCnpjsList.Add(cnpjEvent);
                }
            }

            XmlNode infRetEventNode = xDoc.SelectSingleNode($"//{secondaryElementName}:retEvento", namespaceManager);

            // The return element is searched separately, first as NFe retEvento and then as CTe
            // retEventoCTe, whatever type the event info turned out to be.
            if (infRetEventNode == null)
            {
                secondaryElementName = "retEventoCTe";
                infRetEventNode = xDoc.SelectSingleNode($"//{secondaryElementName}:retEventoCTe", namespaceManager);
            }

            if (infRetEventNode != null)
            {
                string cnpjDest = infRetEventNode.SelectSingleNode($"//{secondaryElementName}:CNPJDest", namespaceManager)?.InnerText;

                if (!string.IsNullOrWhiteSpace(cnpjDest))
                {
                    xmlCnpjsList.Add(cnpjDest);
                }
            }

            // Keeps only the matches for the hub CNPJ being checked, so the caller adds an entry
            // once for each field that names that company.
            return xmlCnpjsList.Where(c => c == cnpjHub).ToList();
        }

        /// <summary>
        /// Takes the issuer CNPJ from a 44-character access key, where the 14 digits after the
        /// 2-digit state code and the 4-digit year-month are the CNPJ, hence Substring(6, 14).
        /// Example: characters 0-5 are state plus year-month, and characters 6-19 are returned. A
        /// null, empty or shorter key gives null.
        /// </summary>
        private static string GetCnpjFromKey(string xmlKey)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlKey) || xmlKey.Length < 44)
                {
                    return null;
                }

                return xmlKey.Substring(6, 14);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the CNPJ once for each enabled role it fills, so the list can hold zero, one or
        /// two entries.
        /// </summary>
        private static List<string> NfeNfceOnHubList(bool downloadEmit, bool downloadDest, IXmlMongoDB xmlMongo, string cnpj)
        {
            var cnpjInList = new List<string>();
            if (downloadEmit && cnpj == xmlMongo.CnpjEmit)
            {
                cnpjInList.Add(cnpj);
            }
            if (downloadDest && cnpj == xmlMongo.CnpjDest)
            {
                cnpjInList.Add(cnpj);
            }

            return cnpjInList;
        }
        /// <summary>
        /// Same rule as the NFe check, extended to sender and taker, so the list can hold up to
        /// four entries.
        /// </summary>
        private static List<string> CteOnHubList(bool emit, bool dest, bool rem, bool toma, IXmlMongoDB xmlMongo, string cnpj)
        {
            var cnpjInList = new List<string>();
            if (emit && cnpj == xmlMongo.CnpjEmit)
            {
                cnpjInList.Add(cnpj);
            }
            if (dest && cnpj == xmlMongo.CnpjDest)
            {
                cnpjInList.Add(cnpj);
            }
            if (rem && cnpj == xmlMongo.CnpjRem)
            {
                cnpjInList.Add(cnpj);
            }
            if (toma && cnpj == xmlMongo.CnpjTom)
            {
                cnpjInList.Add(cnpj);
            }
            return cnpjInList;
        }

        /// <summary>
        /// Lists keys for each enabled document type in a fixed order: NFe, NFCe, CFe, NFSe, CTe.
        /// Each type pages and saves its own watermark on its own.
        /// </summary>
        private static void GetMongoDbAwsS3KeysService()
        {
            if (HubDataConfig.DownloadNfe)
            {
                GetMongoDbAwsS3KeysXmlType(MongoDbService.EnumXmlType.NFe);
            }
            if (HubDataConfig.DownloadNfce)
            {
                GetMongoDbAwsS3KeysXmlType(MongoDbService.EnumXmlType.NFCe);
            }
            if (HubDataConfig.DownloadCfe)
            {
                GetMongoDbAwsS3KeysXmlType(MongoDbService.EnumXmlType.CFe);
            }
            if (HubDataConfig.DownloadNfse)
            {
                GetMongoDbAwsS3KeysXmlType(MongoDbService.EnumXmlType.NFSe);
            }
            if (HubDataConfig.DownloadCte)
            {
                GetMongoDbAwsS3KeysXmlType(MongoDbService.EnumXmlType.CTe);
            }
        }
        /// <summary>
        /// Pages through the key listing for one type. The starting watermark is read once and
        /// stays fixed while skip grows by 500 per page. Each response holds a "dd/MM/yyyy
        /// HH:mm:ss" date in element 0, followed by the keys.
        /// </summary>
        private static void GetMongoDbAwsS3KeysXmlType(MongoDbService.EnumXmlType xmlType)
        {
            int skip = 0;
            DateTime dtAutoDownloadLast = GetDateTimeAutoDownloadLast(xmlType);

            string[] listResponse;
            DateTime maxDtByList;

            List<string> listAwsS3KeysV2;
            do
            {
                listResponse = GetMongoDbAwsS3KeysServiceV2(xmlType, dtAutoDownloadLast, skip, TakeDefault);

                if (listResponse == null || listResponse.Length == 0)
                {
                    // A null or empty response ends paging without changing the watermark.
                    return;
                }

                // If the first element is not in this exact format, ParseExact throws and the
                // exception reaches the caller's loop handler.
                maxDtByList = DateTime.ParseExact(listResponse[0], "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                // A response with only the date holds no keys, but its date still becomes the new
                // watermark.
                if (listResponse.Length == 1)
                {
                    SetDateTimeAutoDownloadLast(xmlType, IsV2 ? maxDtByList.AddMinutes(-3) : maxDtByList);
                    return;
                }

                listAwsS3KeysV2 = listResponse.Skip(1).ToList();

                // Keys are handed on before the watermark is saved. If queueing throws, the
                // watermark stays where it was and the next pass lists these keys again.
                ProcessAutoDownFile(xmlType, listAwsS3KeysV2);

                skip += TakeDefault;

                // In V2 the saved watermark is 3 minutes earlier than the listed date, for example
                // 14:05:00 is stored as 14:02:00, so the next query overlaps the end of this one.
                SetDateTimeAutoDownloadLast(xmlType, IsV2 ? maxDtByList.AddMinutes(-3) : maxDtByList);
            }
            while (listAwsS3KeysV2.Count >= TakeDefault);
        }

        /// <summary>
        /// In V2, keys are only inserted into the SQLite queue, with checkIfSuccess set, and a
        /// false result throws to stop the page. Otherwise the keys are logged and downloaded one
        /// by one on this thread.
        /// </summary>
        private static void ProcessAutoDownFile(MongoDbService.EnumXmlType xmlType, List<string> listAwsS3KeysV2)
        {
            if (IsV2)
            {
                foreach (var awsS3Key in listAwsS3KeysV2)
                {
                    var isSavedSuccess = AutoDownSqLiteHelper.InsertUpdateAutoDownFile(AutomaticDownloadFile.CreateAutoDownFile(awsS3Key), update: false, checkIfSuccess: true);

                    if (! isSavedSuccess)
                    {
                        throw new Exception($"Saving fail of {awsS3Key}");
                    }
                }
            }
            else
            {
                SaveLogsAutomatic(listAwsS3KeysV2, true, xmlType);

                foreach (string awsS3Key in listAwsS3KeysV2)
                {
                    DownloadSingleFileAwsS3(awsS3Key);
                }
            }
        }

        /// <summary>
        /// Asks the remote listing service for one page, passing the session, the own CNPJ, the
        /// watermark, the type, whether events are included, and the skip/take values.
        /// </summary>
        private static string[] GetMongoDbAwsS3KeysServiceV2(MongoDbService.EnumXmlType xmlType, DateTime dtAutoDownloadLast, int skip, int take)
        {
            return AWS.MongoDB.ListS3PathAutomaticV3(
                CofreWinForm.Data.info.MyInformation.sessionGuid,
                CofreWinForm.Data.info.MyInformation.cnpj,
                dtAutoDownloadLast, xmlType,
                HubDataConfig.DownloadEvents,
                skip, take);
        }

        /// <summary>
        /// Sleeps the calling thread for 15 minutes.
        /// </summary>
        private static void BreakForNext()
        {
            Thread.Sleep(15 * 60 * 1000); // timeout 15min
        }

        /// <summary>
        /// Uses element 1 of each company row as its CNPJ. The old list is replaced only after the
        /// API call returns, so if that call throws, the previous list is kept.
        /// </summary>
        internal static void RefreshListCnpjsHub()
        {
            var listCompany = HubApi.GetListCompanyControle();


            ListCnpjsHub = new List<string>();

            foreach (string[] item in listCompany)
            {
                ListCnpjsHub.Add(item[1]);
            }
        }

        /// <summary>
        /// Writes one log entry for the older path: the watermark in local time and in UTC, the
        /// current time, and every key. An empty key list writes nothing.
        /// </summary>
        private static void SaveLogsAutomatic(List<string> listAwsS3Keys, bool isV2, MongoDbService.EnumXmlType xmlType)
        {
            if (listAwsS3Keys.Count > 0)
            {
                var logConsoleOut = "\nNew Download AutomaticConsult (XmlType " + xmlType.ToString() + ")";
                logConsoleOut += $"\n- DateDownloadLastConsult: {GetDateTimeAutoDownloadLast(xmlType)}\n";
                logConsoleOut += $"\n- DateDownloadLastConsult (ToUniversalTime): {GetDateTimeAutoDownloadLast(xmlType).ToUniversalTime()}\n";
                logConsoleOut += $"\n- DateTimeNow: {DateTime.Now}\n\n";

                foreach (string file in listAwsS3Keys)
                {
                    logConsoleOut += file + "\n";
                }
                SaveOnFolderHelper.WriteTextLogDownloadAutomatic(logConsoleOut, isV2);
            }
        }

        /// <summary>
        /// Maps each of the five listed types to its stored watermark; any other type gets the
        /// current time.
        /// </summary>
        private static DateTime GetDateTimeAutoDownloadLast(MongoDbService.EnumXmlType xmlType)
        {
            switch (xmlType)
            {
                case MongoDbService.EnumXmlType.NFe:
                    return HubDataConfig.AutoDownloadLastDtNfe;
                case MongoDbService.EnumXmlType.CTe:
                    return HubDataConfig.AutoDownloadLastDtCte;
                case MongoDbService.EnumXmlType.NFSe:
                    return HubDataConfig.AutoDownloadLastDtNfse;
                case MongoDbService.EnumXmlType.NFCe:
                    return HubDataConfig.AutoDownloadLastDtNfce;
                case MongoDbService.EnumXmlType.CFe:
                    return HubDataConfig.AutoDownloadLastDtSat;
                default:
                    return DateTime.Now;
            }
        }
        /// <summary>
        /// Stores the watermark for one of the five types; any other type is ignored.
        /// </summary>
        private static void SetDateTimeAutoDownloadLast(MongoDbService.EnumXmlType xmlType, DateTime dt)
        {
            switch (xmlType)
            {
                case MongoDbService.EnumXmlType.NFe:
                    HubDataConfig.AutoDownloadLastDtNfe = dt;
                    break;
                case MongoDbService.EnumXmlType.CTe:
                    HubDataConfig.AutoDownloadLastDtCte = dt;
                    break;
                case MongoDbService.EnumXmlType.NFSe:
                    HubDataConfig.AutoDownloadLastDtNfse = dt;
                    break;
                case MongoDbService.EnumXmlType.NFCe:
                    HubDataConfig.AutoDownloadLastDtNfce = dt;
                    break;
                case MongoDbService.EnumXmlType.CFe:
                    HubDataConfig.AutoDownloadLastDtSat = dt;
                    break;
            }
        }

        /// <summary>
        /// Moves all five watermarks back to three days ago, but only if the last move is more than
        /// a day old. For example, a move 30 hours ago triggers a new one, while a move 20 hours
        /// ago returns at once. The next listing then covers the last three days again, and the
        /// time of the move is recorded. Exceptions are swallowed.
        /// </summary>
        public static void GetBackConsultDt()
        {
            try
            {
                if (HubDataConfig.AutoDownloadGetBackDt >= DateTime.Now.AddDays(-1))
                {
                    return;
                }

                var dtChange = DateTime.Now.AddDays(-3);

                HubDataConfig.AutoDownloadLastDtNfe = dtChange;
                HubDataConfig.AutoDownloadLastDtCte = dtChange;
                HubDataConfig.AutoDownloadLastDtNfse = dtChange;
                HubDataConfig.AutoDownloadLastDtNfce = dtChange;
                HubDataConfig.AutoDownloadLastDtSat = dtChange;

                HubDataConfig.AutoDownloadGetBackDt = DateTime.Now;
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
