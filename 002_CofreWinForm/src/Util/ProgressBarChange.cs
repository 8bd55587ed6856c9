/*
 * Forwards transfer-progress percentages from AWS S3 SDK download and upload events to a Files
 * object, which updates the progress shown for the given table row. Both handlers pass
 * e.PercentDone and the same row unchanged.
 */
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using AWSHelper.S3;
using CofreWinForm.Util;

namespace CofreWinForm.Util
{
    #region [ Progress Bar AWS ]

    public class ProgressBarChange : IProgressBar
    {
        private Files file;
        public XPTable.Models.Row row;

        public ProgressBarChange(Files fileCreate, XPTable.Models.Row Row)
        {
            File = fileCreate;
            row = Row;
        }

        public Files File { get => file; set => file = value; }

        public void response_WriteObjectProgressEvent(object sender, WriteObjectProgressArgs e)
        {
            File.UpdateProgressBar(e.PercentDone, row);
        }

        public void request_UploadProgressEvent(object sender, UploadProgressArgs e)
        {
            File.UpdateProgressBar(e.PercentDone, row);
        }
    }

    #endregion
}
