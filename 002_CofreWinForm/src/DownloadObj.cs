using System.Threading;
using XPTable.Models;

namespace CofreWinForm
{
    public class DownloadObj
    {
        //simpleDB = 1; S3 = 2
        public int simpleDBOrS3;
        public bool upload;
        public string pathOfFile;
        public string xmlPathToSave;
        public string s3FilePath;
        /// <summary>
        /// Only read, by the end-of-upload notice (files of a folder rather than folders); nothing sets it.
        /// </summary>
        public string returnAsset;
        public int rowIndexOfXpTable;
        /// <summary>
        /// Set by the worker task to the pool thread running the transfer.
        /// </summary>
        public Thread thread;
        /// <summary>
        /// Row whose progress is shown; also the key for tracked threads.
        /// </summary>
        public Row row;
    }
}
