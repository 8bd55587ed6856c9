using System.IO;

namespace Utilities
{
    /// <summary>
    /// File helpers shared by the program's parts.
    /// </summary>
    public static class IxvetecHelper
    {
        /// <summary>
        /// Copies the folders and files under sourcePath into targetPath, keeping their layout and
        /// overwriting files already there; a missing sourcePath copies nothing.
        /// </summary>
        public static void CopyFilesRecursively(string sourcePath, string targetPath)
        {
            if (!Directory.Exists(sourcePath))
                return;

            foreach (var dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dirPath.Replace(sourcePath, targetPath));

            foreach (var filePath in Directory.GetFiles(sourcePath, "*", SearchOption.AllDirectories))
                File.Copy(filePath, filePath.Replace(sourcePath, targetPath), true);
        }
    }
}
