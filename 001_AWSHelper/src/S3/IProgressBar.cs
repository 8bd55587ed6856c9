/*
 * Callbacks that a progress display implements for S3 object-write and transfer-upload progress
 * events.
 */
using Amazon.S3.Model;
using Amazon.S3.Transfer;

namespace AWSHelper.S3
{
    public interface IProgressBar
    {
        void response_WriteObjectProgressEvent(object sender, WriteObjectProgressArgs e);
        void request_UploadProgressEvent(object sender, UploadProgressArgs e);
    }
}
