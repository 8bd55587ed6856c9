/*
 * Turns one NF-e, NFC-e or CT-e XML file into a PDF by posting the XML to a remote API, saving the
 * returned file, and optionally printing it. GenerateDanfeDacteSingleFile reads and parses the
 * file, applies the instance's period filter, and picks the folder and file name. It then calls
 * one of three static Saving methods, each of which retries the download up to six times.
 * PrintFormPdfData runs an external Printer.exe from the application folder and waits a bounded
 * time. GetFreeFilePath supplies " (n)" suffixed names when PDFs are named by note number.
 */
using CofreWinForm.Data;
using CofreWinForm.Hub.Data;
using CofreWinForm.Util;
using System;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using XmlLib;
using XmlLib.Helper;
using XmlLib.Interfaces;
using XmlLib.NFe;
using File = System.IO.File;

namespace CofreWinForm.DownloadCenter.DanfeDacte
{
    /// <summary>
    /// The four instance properties are read only by GenerateDanfeDacteSingleFile. The Saving,
    /// printing and path methods are static and depend only on their arguments and on
    /// configuration.
    /// </summary>
    public class DanfeDacteHelper
    {
        /// <summary>
        /// Visa gerar Danfe, Dacte e Danfce por período.
        /// </summary>
        public bool ChoosePeriod { get; set; }
        /// <summary>
        /// Visa printar todos os arquivos.
        /// </summary>
        public bool PrintFilesToo { get; set; }
        /// <summary>
        /// Data de inicio da impressão.
        /// </summary>
        public DateTime DtFrom { get; set; }
        /// <summary>
        /// Data de fim da impressão.
        /// </summary>
        public DateTime DtTo { get; set; }

        public DanfeDacteHelper(bool choosePeriod, bool printFilesToo, DateTime dtFrom, DateTime dtTo)
        {
            this.ChoosePeriod = choosePeriod;
            this.PrintFilesToo = printFilesToo;
            this.DtFrom = dtFrom;
            this.DtTo = dtTo;
        }

        /// <summary>
        /// With this constructor ChoosePeriod and PrintFilesToo stay false, so no date filter is
        /// applied and nothing is printed.
        /// </summary>
        public DanfeDacteHelper() { }
        #region GenerateDanfeDacte
        internal void GenerateDanfeDacteSingleFile(string xmlPath)
        {
            // Non-hub overload: hubSavedPath is never read when isHubAutomatic is false, so the
            // empty string is only a placeholder argument.
            GenerateDanfeDacteSingleFile(xmlPath, false, String.Empty);
        }

        internal void GenerateDanfeDacteSingleFile(string xmlPath, bool isHubAutomatic, string hubSavedPath)
        {
            var d = string.Empty;
            // The raw file text in d is what gets sent to the API later, so the PDF is built from
            // the file content, not from the parsed object.
            using (System.IO.StreamReader k = new System.IO.StreamReader(xmlPath))
            {
                d = k.ReadToEnd();
                k.Close();
            }

            IXmlNFeDownload xml = new DownloadXml();
            var error = string.Empty;
            // The error text from parsing is not checked, and the returned object is used directly
            // below.
            xml = XmlNfe.GetXml(d, out error, xml);



            // Only the date part of the emission date is compared, while DtFrom and DtTo keep
            // their time of day. If DtFrom carries a time after midnight, notes emitted on that
            // same day are skipped, because their date part is midnight. A DtTo with a time still
            // includes its whole day.
            if (ChoosePeriod)
            {
                // verifica se a data da NFe está dentro do periodo pedido (entre dataInicio e dataFim)
                if (!(xml.DateEmissaoNFe.Date >= DtFrom && xml.DateEmissaoNFe.Date <= DtTo))
                    return;
            }

            // variaveis para pastas
            var pathNoDiskC = string.Empty;
            var folder = string.Empty;
            var isCte = XmlHelper.XmlKeyIsFromCTe(xml.XmlKey);
            var isModCupom = XmlHelper.XmlKeyIsFromNFCe(xml.XmlKey);

            // pasta pra onde vai na rede.
            var pathDanfe = string.Empty;
            // caso não seja HUB
            if (!isHubAutomatic)
            {
                // Series 910 to 969 inclusive set the flag passed to MoutingSavePath for NF-e
                // folders. The series is converted before the type branch, so a non-numeric
                // SerieNFe throws here even for CT-e and NFC-e.
                var isEntradaSai = (((Convert.ToInt32(xml.SerieNFe) >= 910 && Convert.ToInt32(xml.SerieNFe) <= 969)));
                // The CT-e check wins over the NFC-e check, and any key matching neither is
                // handled as NF-e.
                if (isCte)
                {
                    pathNoDiskC = ConfigDownCenter.DirDacte;
                    folder = DownloadXml.MoutingSavePath(xml, OrganizationTypes.Dacte);
                }
                else if (isModCupom)
                {
                    pathNoDiskC = ConfigDownCenter.DirDanfeNfce;
                    folder = DownloadXml.MoutingSavePath(xml, OrganizationTypes.DanfeNFCe);
                }
                else
                {
                    pathNoDiskC = ConfigDownCenter.DirDanfe;
                    folder = DownloadXml.MoutingSavePath(xml, OrganizationTypes.Danfe, String.Empty, isEntradaSai);
                }

                // The relative folder built from the note is appended to the configured base
                // directory for the document type. Doubled backslashes in it are collapsed to
                // single ones.
                pathDanfe = pathNoDiskC + folder.Replace(@"\\", @"\");
            }
            else
            {
                // caso seja HUB, usa a pasta onde o XML foi salvo.
                if (isCte)
                    pathDanfe = hubSavedPath.Replace(HubDataConfig.PathCte, HubDataConfig.PathDacteCte);

                else if (isModCupom)
                    pathDanfe = hubSavedPath.Replace(HubDataConfig.PathNfce, HubDataConfig.PathDanfeNfce);

                else
                    pathDanfe = hubSavedPath.Replace(HubDataConfig.PathNfe, HubDataConfig.PathDanfeNfe);
            }

            // In hub mode the target comes from swapping the XML type's folder segment in
            // hubSavedPath for the PDF segment. If that segment is absent, Replace leaves the path
            // unchanged and the PDF lands next to the XML. CreateDirectory also creates any
            // missing parent folders.
            if (!Directory.Exists(pathDanfe))
                Directory.CreateDirectory(pathDanfe);

            var savePath = String.Empty;
            if (isCte)
            {
                // CT-e PDFs are always named by access key, whatever the numbering settings say.
                savePath = pathDanfe + "\\" + xml.XmlKey + ".pdf";
                var savedDacte = SavingDacte(d, savePath);
                if (savedDacte && PrintFilesToo && !isHubAutomatic)
                    PrintFormPdfData(savePath);
            }
            else
            {
                // Naming by note number can collide across series or issuers.
                // A free " (n)" suffix is added for this case.
                if (ConfigDownCenter.SaveXmlByNumNFe || (isHubAutomatic && HubDataConfig.RenameFileByXmlNumber))
                    savePath = GetFreeFilePath(pathDanfe + "\\" + xml.NumNFe + ".pdf");
                else
                    savePath = pathDanfe + "\\" + xml.XmlKey + ".pdf";

                bool saved;
                // NFC-e and NF-e PDFs come from different endpoints with different request fields.
                if (isModCupom)
                    saved = SavingDanfeNfce(d, xml.XmlKey, savePath);
                else
                    saved = SavingDanfe(d, xml.XmlKey, savePath);

                // Printing needs a successful save and PrintFilesToo, and never happens in hub
                // mode.
                if (saved && PrintFilesToo && !isHubAutomatic)
                    PrintFormPdfData(savePath);
            }
        }


        internal static bool SavingDanfe(string fileData, string xmlKey, string savePath)
        {
            var tries = 0;
            bool result = false;
            // The renamed path is local to this method, and the caller's variable is not updated.
            // The caller prints the path it passed in, which matches only when that path was
            // already free.
            savePath = VerifyAndRenameFileIfNecessary(savePath);
            do
            {
                tries++;
                try
                {
                    using (var client = new ExtWebClient())
                    {
                        new FazendaNFeService();
                        FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                        client.Proxy = new ProxyConfiguration().CofreWebProxy;
                        client.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;
                        client.PostParam = new System.Collections.Specialized.NameValueCollection();
                        // fileData is reassigned inside the loop, so a retry sends text that was
                        // already cleaned on the earlier attempt.
                        fileData = XmlHelper.RemoveEventTagFromNfeLog(fileData);
                        fileData = XmlHelper.RemoveNfeLogAndTransformprocNfe(fileData);
                        // Only the NF-e request encodes the XML, as Base64 of its UTF-8 bytes. The
                        // NFC-e and CT-e requests post raw text.
                        var codedString = Convert.ToBase64String(Encoding.UTF8.GetBytes(fileData));
                        client.PostParam["nfe"] = codedString;
                        // The base URL comes from the UrlApi app setting and the access key goes
                        // in the query string. Any exception, network or file, is swallowed below
                        // and shows up only as a false result.
                        client.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["UrlApi"] + "/downloadcenter/danfe.ashx?xmlkey=" + xmlKey, savePath);
                    }
                    result = true;
                }
                catch (Exception) { }
                if (!result)
                    Thread.Sleep(300);
            }
            while (tries < 6 && result == false);
            // The method returns false after 6 failed tries. Up to about 1.8 s is spent sleeping
            // in total (6 × 300 ms).
            return result;
        }

        internal static bool SavingDanfeNfce(string fileData, string xmlKey, string savePath)
        {
            var tries = 0;
            bool result = false;
            savePath = VerifyAndRenameFileIfNecessary(savePath);
            do
            {
                tries++;
                try
                {
                    using (var client = new ExtWebClient())
                    {
                        new FazendaNFeService();
                        FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                        client.Proxy = new ProxyConfiguration().CofreWebProxy;
                        client.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;
                        client.PostParam = new System.Collections.Specialized.NameValueCollection();
                        fileData = XmlHelper.RemoveEventTagFromNfeLog(fileData);
                        fileData = XmlHelper.RemoveNfeLogAndTransformprocNfe(fileData);
                        client.PostParam["nfce"] = fileData;
                        // Unlike the NF-e request, the NFC-e key is sent as a form field rather
                        // than in the URL.
                        client.PostParam["nfcekey"] = xmlKey;
                        client.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["UrlApi"] + "/downloadcenter/nfcedanfe.ashx", savePath);
                    }
                    result = true;
                }
                catch (Exception) { }
                if (!result)
                    Thread.Sleep(300);
            }
            while (tries < 6 && result == false);
            return result;
        }

        /// <summary>
        /// Unlike the other two, this method neither applies the numbering rename nor strips event
        /// tags. It posts the XML as given under "cte".
        /// </summary>
        internal static bool SavingDacte(string fileData, string savePath)
        {
            var tries = 0;
            bool result = false;
            do
            {
                tries++;
                try
                {
                    using (var client = new ExtWebClient())
                    {
                        client.Proxy = new ProxyConfiguration().CofreWebProxy;
                        client.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;
                        client.PostParam = new System.Collections.Specialized.NameValueCollection();
                        client.PostParam["cte"] = fileData;
                        client.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["UrlApi"] + "/danfe/ctedactedata.php", savePath);
                    }
                    result = true;
                }
                catch (Exception) { }
                if (!result)
                    Thread.Sleep(300);
            }
            while (tries < 6 && result == false);
            return result;
        }



        /// <summary>
        /// Printer.exe is expected in the application base directory, and the printer name comes
        /// from configuration. Both the name and the PDF path are wrapped in quotes so paths with
        /// spaces survive.
        /// </summary>
        internal static void PrintFormPdfData(string pdfPath)
        {
            string printerPath = AppDomain.CurrentDomain.BaseDirectory + "Printer.exe";
            var printerName = ConfigDownCenter.PrinterOfPDFName;
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = printerPath;
                info.Arguments = "-print-to \"" +
                                  printerName + "\" \"" +
                                  pdfPath + "\"";
                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.UseShellExecute = false;

                Process p = Process.Start(info);
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                int count = 0;
                // Polls once a second. count reaches 5 after the fifth sleep, so the wait is about
                // 5 s before a still-running process is closed and killed.
                while (!p.HasExited)
                {
                    Thread.Sleep(1000);
                    count++;
                    if (count == 5)
                        break;
                }

                if (!p.HasExited)
                {
                    p.CloseMainWindow();
                    p.Kill();
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing Printer.exe, is reported in a blocking message
                // box instead of being thrown.
                MessageBox.Show("Erro: " + e.Message);
            }
        }

        /// <summary>
        /// The path is changed only when SaveXmlByNumNFe is set. Otherwise DownloadFile overwrites
        /// any existing file at that path.
        /// </summary>
        private static string VerifyAndRenameFileIfNecessary(string fullPath)
        {
            if (!ConfigDownCenter.SaveXmlByNumNFe)
                return fullPath;
            return GetFreeFilePath(fullPath);
        }

        /// <summary>
        /// If "123.pdf" exists, this tries "123 (1).pdf", then "123 (2).pdf", and returns the first
        /// name not on disk. The counter starts at 1 on every call, and no file is created, so the
        /// name is not reserved.
        /// </summary>
        internal static string GetFreeFilePath(string fullPath)
        {
            var count = 1;
            var fileNameOnly = Path.GetFileNameWithoutExtension(fullPath);
            var extension = Path.GetExtension(fullPath);
            var path = Path.GetDirectoryName(fullPath);
            var newFullPath = fullPath;
            while (File.Exists(newFullPath))
            {
                string tempFileName = string.Format("{0} ({1})", fileNameOnly, count++);
                newFullPath = Path.Combine(path, tempFileName + extension);
            }
            return newFullPath;
        }
        #endregion
    }
}
