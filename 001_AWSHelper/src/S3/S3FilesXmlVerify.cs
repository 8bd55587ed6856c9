/*
 * Static helpers that upload and download XML objects using explicit access keys, a region and a
 * bucket rather than an inherited client, plus a builder that turns a 44-character key into a
 * nested object path. The upload retries up to NumOfTries times on the same stream and disposes it
 * afterwards; the download buffers the whole object into a rewound MemoryStream and reports
 * failure as false.
 */
using System.IO;
using System.Text;
using Amazon.S3.Transfer;
using System;
using Amazon.S3.Model;
using Amazon;

namespace AWSHelper.S3
{
    public static class S3FilesXmlVerify
    {
        public const int NumOfTries = 3;

        public static bool UploadXml(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint regionEndpoint, string bucketName, Stream fileStream, string s3Path)
        {
            var isMaxRetries = false;
            var success = false;
            bool uploadFailed = false;
            int tries = 0;
            // The position at entry, not 0, is remembered, so a retry sends again from where the
            // caller left the stream; a null or unseekable stream records 0.
            long startPosition = fileStream != null && fileStream.CanSeek ? fileStream.Position : 0;
            do
            {
                tries++;
                try
                {
                    // The stream stays open across attempts and is rewound before each retry.
                    if (tries > 1 && fileStream.CanSeek)
                    {
                        fileStream.Position = startPosition;
                    }
                    var stream = fileStream;
                    {
                        using (var fileTransferUtility = new TransferUtility(awsAccessKeyId, awsSecretAccessKey, regionEndpoint))
                        {
                            var requestS3 = new TransferUtilityUploadRequest();
                            requestS3.BucketName = bucketName;
                            requestS3.InputStream = fileStream;
                            // Kept open so a failed attempt does not close the stream the next
                            // attempt needs.
                            requestS3.AutoCloseStream = false;
                            requestS3.Key = s3Path;

                            fileTransferUtility.Upload(requestS3);
                            fileTransferUtility.Dispose();
                        }
                    }

                    uploadFailed = false;
                    success = true;
                }
                catch (Exception)
                {
                    uploadFailed = true;
                    if (tries >= NumOfTries)
                    {
                        isMaxRetries = true;
                    }
                }
            } while (uploadFailed && !isMaxRetries);

            // Disposed whether or not the upload succeeded, so the caller gives up the stream on
            // every call.
            if (fileStream != null)
            {
                fileStream.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Creates a client from the given keys, copies the object into a MemoryStream in 32 KB
        /// reads and rewinds it; any exception gives false and leaves streamXml null.
        /// </summary>
        public static bool DownloadXml(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint regionEndpoint, string bucketName, string s3Path, out Stream streamXml)
        {
            streamXml = null;

            var getObjectRequest = new Amazon.S3.Model.GetObjectRequest()
            {
                BucketName = bucketName,
                Key = s3Path
            };

            try
            {
                using (Amazon.S3.Model.GetObjectResponse response = new Amazon.S3.AmazonS3Client(awsAccessKeyId, awsSecretAccessKey, regionEndpoint).GetObject(getObjectRequest))
                {
                    var output = new MemoryStream();
                    using (var stream = response.ResponseStream)
                    {
                        byte[] buffer = new byte[32768];
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                        }
                    }

                    output.Position = 0;

                    streamXml = output;

                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cuts the first 44 characters into segments of 2, 2, 2, 14, 2 and 22, joined by '/',
        /// appends ".xml" and optionally puts "WithoutCertificate/" in front; characters after the
        /// 44th are dropped. Example: 44 'x' characters with withoutCertificate true give
        /// WithoutCertificate/xx/xx/xx/xxxxxxxxxxxxxx/xx/xxxxxxxxxxxxxxxxxxxxxx.xml.
        /// </summary>
        public static string MountingS3Path(string xmlKey, bool withoutCertificate)
        {
            StringBuilder output = new StringBuilder();
            // A null or shorter key comes back unchanged, without the segments or the ".xml"
            // suffix.
            if (xmlKey == null || xmlKey.Length < 44)
            {
                return xmlKey;
            }

            if (withoutCertificate)
            {
                output.Append("WithoutCertificate");
                output.Append("/");
            }

            output.Append(xmlKey.Substring(0, 2));
            output.Append("/");
            output.Append(xmlKey.Substring(2, 2));
            output.Append("/");
            output.Append(xmlKey.Substring(4, 2));
            output.Append("/");
            output.Append(xmlKey.Substring(6, 14));
            output.Append("/");
            output.Append(xmlKey.Substring(20, 2));
            output.Append("/");
            output.Append(xmlKey.Substring(22, 22));
            output.Append(".xml");

            return output.ToString();
        }

    }
}
