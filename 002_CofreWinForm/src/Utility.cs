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
    }
}
