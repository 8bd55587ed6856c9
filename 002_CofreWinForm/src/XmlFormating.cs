using CofreWinForm.AWSFactory;
using System;
using System.IO;
using System.Linq;

namespace CofreWinForm
{
    /// <summary>
    /// Local folders of what the Files screen downloads.
    /// </summary>
    internal static class XmlFormating
    {
        /// <summary>
        /// The client's folder in the download folder (basePath/cnpj), and in it one folder per
        /// day when byDate is set (basePath/cnpj/2024-01-31).
        /// </summary>
        internal static string PathDefaultPortal(string cnpj, string basePath, bool byDate)
        {
            string path = Path.Combine(basePath, cnpj);
            if (byDate)
            {
                path = Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd"));
            }
            return path;
        }

        /// <summary>
        /// The folder, made when missing, where a file goes in computerPath: the folders of its
        /// path, an S3 key of the client's files ("Cofre/&lt;cnpj&gt;/a/b.xml" gives a; a key
        /// ending in "/" is a folder itself) or the path an XML is saved at ("2020\Março\x.xml"
        /// gives 2020\Março).
        /// </summary>
        internal static string PathForDownload(string computerPath, string file)
        {
            var folders = file.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (folders.Count > 0 && !file.EndsWith("/") && !file.EndsWith("\\"))
            {
                folders.RemoveAt(folders.Count - 1);
            }
            if (file.StartsWith(AWS.S3Files.PreKey))
            {
                folders.RemoveRange(0, Math.Min(2, folders.Count));
            }

            string path = Path.Combine(new[] { computerPath }.Concat(folders).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
