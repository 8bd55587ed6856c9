using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CofreWinForm
{
    /// <summary>
    /// Small helpers shared by the screens, the download centre and the start-up tasks.
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// One generator for the whole process, so values drawn close together still differ.
        /// </summary>
        internal static Random Random { get; } = new Random();

        internal static string EnsureNumericOnly(string str)
        {
            return XmlLib.Helper.XmlHelper.EnsureNumericOnly(str);
        }

        internal static string TrimAndEnsureMaximumLength(string str, int maxLength)
        {
            return SqLiteHelper.TrimAndEnsureMaximumLength(str, maxLength);
        }

        /// <summary>
        /// 1536 gives "1,5 KB" (current culture), 0 gives "0 B".
        /// </summary>
        internal static string BytesToString(long byteCount)
        {
            string[] suffixes = { "B", "KB", "MB", "GB", "TB" };
            double value = byteCount;
            var place = 0;
            while (Math.Abs(value) >= 1024 && place < suffixes.Length - 1)
            {
                value /= 1024;
                place++;
            }
            return Math.Round(value, 1) + " " + suffixes[place];
        }

        /// <summary>
        /// "01" or "1" gives "Janeiro"; text that is no month number is returned as it is.
        /// </summary>
        internal static string ChangeMonthNumToMonthName(string month)
        {
            if (!int.TryParse(month, out var number) || number < 1 || number > 12)
                return month;

            var name = new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(number);
            return char.ToUpper(name[0]) + name.Substring(1);
        }

        internal static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            lock (Random)
            {
                return new string(Enumerable.Range(0, length).Select(i => chars[Random.Next(chars.Length)]).ToArray());
            }
        }

        /// <summary>
        /// Writes and removes a probe file, so the answer holds for the user running the program.
        /// </summary>
        internal static bool HasWritePermissionOnDir(string path)
        {
            try
            {
                var probe = Path.Combine(path, Path.GetRandomFileName());
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static void CreateTxtFile(string content, string fullPath)
        {
            File.WriteAllText(fullPath, content);
        }

        internal static void CreateImageFile(byte[] file, string fullPath)
        {
            File.WriteAllBytes(fullPath, file);
        }

        /// <summary>
        /// "guia.pdf" in "C:\x" gives "C:\x\guia_20240131153000.pdf", so files of the same name
        /// saved at different times do not overwrite each other.
        /// </summary>
        internal static string CreatedFileNameByDateTime(string fileName, string fileFullPath)
        {
            return Path.Combine(fileFullPath, Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(fileName));
        }

        /// <summary>
        /// On the first start of a new version the tray icon tells the user it was updated.
        /// </summary>
        internal static void VerifyIfIsNewVersion()
        {
            if (info.NewBannerRelease)
            {
                ProcessIconCofre.ProcessIcon.ShowBalloonTip(MessageCenter.MessageNfeName, MessageCenter.MessageSuccessfullyUpdated + ": " + MyPreferences.ProgramVersion, ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Writes again the downloaded XML that could not be saved (DownloadData's TempXmlSaver)
        /// and marks each one saved; one that fails again stays for the next start.
        /// </summary>
        internal static void SavingTempXml()
        {
            try
            {
                foreach (System.Data.DataRow row in DownloadData.ListingTempXmlSaver().Rows)
                {
                    string fullPath = row["FullPath"].ToString();
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                        File.WriteAllText(fullPath, row["XmlSource"].ToString());
                        DownloadData.InsertOrUpdateTempXmlSaver(row["XmlKey"].ToString(), fullPath, row["XmlSource"].ToString(), true);
                    }
                    catch (Exception e)
                    {
                        LogHelper.InsertLog("The xml " + fullPath + " could not be saved again. Error:" + e.Message, LogEnumType.ErrorTempXmlSaver);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.InsertLog("The xml saved for later could not be listed. Error:" + e.Message, LogEnumType.ErrorTempXmlSaver);
            }
        }

        /// <summary>
        /// Saves the table as an Excel sheet (header in bold, columns fitted) in the download
        /// centre's report folder as "{reportName}_{date and time}.xlsx"; firstColumnAsValue gives
        /// the first column the format "#,##0.00". The file is then opened (openFile) or its path
        /// shown. Returns the file's path.
        /// </summary>
        internal static string DumpExcel(System.Data.DataTable tbl, string workSheetName, bool firstColumnAsValue, bool openFile, string reportName)
        {
            Directory.CreateDirectory(ConfigDownCenter.DirXmlReport);
            var fileName = CreatedFileNameByDateTime(reportName + ".xlsx", ConfigDownCenter.DirXmlReport);
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                // Excel allows at most 31 characters in a sheet name.
                var ws = pck.Workbook.Worksheets.Add(workSheetName.Length > 31 ? workSheetName.Substring(0, 31) : workSheetName);
                ws.Cells["A1"].LoadFromDataTable(tbl, true);
                ws.Cells[1, 1, 1, Math.Max(1, tbl.Columns.Count)].Style.Font.Bold = true;
                if (firstColumnAsValue)
                    ws.Cells[2, 1, 1 + Math.Max(1, tbl.Rows.Count), 1].Style.Numberformat.Format = "#,##0.00";
                for (var i = 1; i <= tbl.Columns.Count; i++)
                    ws.Column(i).AutoFit();
                pck.SaveAs(new FileInfo(fileName));
            }

            if (openFile)
                System.Diagnostics.Process.Start(fileName);
            else
                MessageBox.Show("Relatório salvo em " + fileName);
            return fileName;
        }

        /// <summary>
        /// Warns the notice e-mail of the download centre (EmailToSendNotice, optional) about each
        /// certificate that expires within 15 days or has expired, through the company API's
        /// e-mail service; each notice goes once per certificate and expiration date.
        /// </summary>
        internal static void TaskSendAllEmailsCertificateExpired()
        {
            var email = ConfigDownCenter.EmailToSendNotice;
            if (string.IsNullOrEmpty(email))
                return;

            foreach (var cert in Certificate.ListAllCertificatesData)
            {
                var expired = cert.ExpirationDate <= DateTime.Now;
                if (!expired && cert.ExpirationDate > DateTime.Now.AddDays(15))
                    continue;

                var notice = (expired ? "Expired:" : "WillExpire:") + cert.ExpirationDate.ToString("yyyy-MM-dd");
                var sent = string.Empty;
                if (ConfigDownCenter.GettingValue(cert.CNPJ + ".ExpirationNotice", ref sent, string.Empty) == notice)
                    continue;

                try
                {
                    var result = expired
                        ? DownloadCenter.Helper.EmailHelper.SendEmailCommunication(email, MessageCenter.MessageNotifyExpired, cert.CertName, cert.CNPJ,
                            cert.ExpirationDate.ToShortDateString(), MessageCenter.MessageNotifyExpiredCert, MessageCenter.MessageNotifyDangerExpired)
                        : DownloadCenter.Helper.EmailHelper.SendEmailCommunication(email, MessageCenter.MessageNotify15DaysWillExpire, cert.CertName, cert.CNPJ,
                            cert.ExpirationDate.ToShortDateString(), MessageCenter.MessageNotifyWillExpire, MessageCenter.MessageNotifyDangerWillExpire);
                    if (result == "success")
                        ConfigDownCenter.SettingValue(cert.CNPJ + ".ExpirationNotice", notice, ref sent);
                }
                catch (Exception ex)
                {
                    LogHelper.InsertLog("Certificate expiration notice: " + ex.Message, LogEnumType.ErrorGeneral);
                }
            }
        }

        /// <summary>
        /// The certificate's document types include NF-e.
        /// </summary>
        internal static bool ConsultNfe(EnumDocumentTypesToList documentTypes)
        {
            return documentTypes == EnumDocumentTypesToList.All || documentTypes == EnumDocumentTypesToList.NFe
                || documentTypes == EnumDocumentTypesToList.NFeAndCTe || documentTypes == EnumDocumentTypesToList.NfSeAndNFe;
        }

        /// <summary>
        /// The certificate's document types include CT-e.
        /// </summary>
        internal static bool ConsultCte(EnumDocumentTypesToList documentTypes)
        {
            return documentTypes == EnumDocumentTypesToList.All || documentTypes == EnumDocumentTypesToList.CTe
                || documentTypes == EnumDocumentTypesToList.NFeAndCTe || documentTypes == EnumDocumentTypesToList.CTeAndNfSe;
        }

        /// <summary>
        /// The certificate's document types include NFC-e, whose keys come with the NF-e consult.
        /// </summary>
        internal static bool ConsultNfce(EnumDocumentTypesToList documentTypes)
        {
            return ConsultNfe(documentTypes);
        }

        /// <summary>
        /// The certificate's document types include NFS-e.
        /// </summary>
        internal static bool ConsultNfse(EnumDocumentTypesToList documentTypes)
        {
            return documentTypes == EnumDocumentTypesToList.All || documentTypes == EnumDocumentTypesToList.NfSe
                || documentTypes == EnumDocumentTypesToList.CTeAndNfSe || documentTypes == EnumDocumentTypesToList.NfSeAndNFe;
        }
    }
}
