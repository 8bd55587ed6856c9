/*
 * Wraps one S3 client context for a client's area of a bucket: it downloads objects to local files
 * or in-memory streams, lists keys under a folder as formatted text entries or folder names,
 * uploads files and streams inside a retry loop, checks whether a key exists, sums stored bytes
 * and deletes keys. Most keys are built from the inherited PreKey and ClientFolderName, and
 * listings and some uploads skip keys that UserHaveAccessToFolder rejects. Paging state is kept in
 * the shared NextMarker and NextMarkerDirectory fields, which listings overwrite after each
 * response. Downloads let SDK exceptions propagate, while uploads catch them and report a bool.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AWSHelper.S3
{
    public class S3Files : S3Client
    {
        /// <summary>
        /// Attempts each retrying upload makes before giving up; at 1 the retry loops below run
        /// once and the first failure ends them.
        /// </summary>
        private int numOfTries = 1;

        /// <summary>
        /// Copies the identity and session fields from an existing credentials object so this
        /// instance acts for the same client and session.
        /// </summary>
        public S3Files(AWSCredentials creds)
        {
            cnpj = creds.cnpj;
            email = creds.email;
            sessionGuid = creds.sessionGuid;
            expirationOfCreds = creds.expirationOfCreds;
            iBin = creds.iBin;
            ICredentialsType = creds.ICredentialsType;
            application = creds.application;
        }

        public S3Files()
        {

        }

        /// <summary>
        /// Forwards to the core overload with singleFile false, so the key's folder path is handed
        /// on, and the request built by getObjectRequest.
        /// </summary>
        public bool downloadFile(string filePathS3, bool overwrite, out int filesThatAlreadyExisted, IProgressBar progressBar)
        {
            return downloadFile(filePathS3, LocalClientFolder, overwrite, out filesThatAlreadyExisted, progressBar);
        }

        /// <summary>
        /// withoutPreKey true makes the core overload build its request through
        /// getObjectRequestWithoutPreKey instead of getObjectRequest.
        /// </summary>
        public bool downloadFile(string filePathS3, bool overwrite, out int filesThatAlreadyExisted, IProgressBar progressBar, bool withoutPreKey)
        {
            return downloadFile(filePathS3, LocalClientFolder, false, overwrite, out filesThatAlreadyExisted, progressBar, withoutPreKey);
        }

        public bool downloadFile(string filePathS3, string whereToSave, bool overwrite, out int filesThatAlreadyExisted, IProgressBar progressBar)
        {
            return downloadFile(filePathS3, whereToSave, false, overwrite, out filesThatAlreadyExisted, progressBar, false);
        }

        /// <summary>
        /// Same as the core overload with singleFile true: only the text after the last '/' of the
        /// key becomes the local file name under whereToSave.
        /// </summary>
        public bool downloadSingleFile(string filePathS3, string whereToSave, bool overwrite, out int filesThatAlreadyExisted, IProgressBar progressBar)
        {
            return downloadFile(filePathS3, whereToSave, true, overwrite, out filesThatAlreadyExisted, progressBar, false);
        }

        /// <summary>
        /// Fetches one object and writes it to a local path derived from whereToSave. An already
        /// present local file is counted in filesThatAlreadyExisted (0 or 1) and replaced only when
        /// overwrite is true, so the count is 1 even when the file was overwritten. The result is
        /// always true; a failed GetObject or write throws instead of returning false.
        /// </summary>
        public bool downloadFile(string filePathS3, string whereToSave, bool singleFile, bool overwrite, out int filesThatAlreadyExisted, IProgressBar progressBar, bool withoutPreKey)
        {
            filesThatAlreadyExisted = 0;
            GetObjectRequest getObjectResponse = null;
            if (withoutPreKey)
            {
                getObjectResponse = getObjectRequestWithoutPreKey(filePathS3);
            }
            else
            {
                getObjectResponse = getObjectRequest(filePathS3, true);
            }

            using (GetObjectResponse response = Context.GetObject(getObjectResponse))
            {
                if (progressBar != null)
                {
                    // Subscribed before any write so the progress bar sees the bytes as
                    // WriteResponseStreamToFile copies them.
                    response.WriteObjectProgressEvent += new EventHandler<WriteObjectProgressArgs>(progressBar.response_WriteObjectProgressEvent);
                }

                string fullPath = "";
                if (singleFile)
                {
                    // Example: key "in/2020/a.xml" splits into three parts; the last, "a.xml", is
                    // passed as "\\a.xml", so the key's folders are not reproduced locally.
                    var filePath = filePathS3.Split('/');
                    fullPath = gettingLocalPathToSave(whereToSave, "\\" + filePath[filePath.Count() - 1]);
                }
                else
                {
                    // The whole key is handed on, so the local layout can follow the key's
                    // folders.
                    fullPath = gettingLocalPathToSave(whereToSave, filePathS3);
                }

                // An existing file is left untouched unless overwrite is set, but is counted
                // either way.
                if (File.Exists(fullPath))
                {
                    if (overwrite)
                    {
                        response.WriteResponseStreamToFile(fullPath);
                    }

                    filesThatAlreadyExisted += 1;
                }
                else
                {
                    response.WriteResponseStreamToFile(fullPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Resolves the local path through gettingXmlLocalPathToSave before writing.
        /// </summary>
        public bool downloadXml(string filePathS3, string pathOfFileToSave, bool overwrite, out int filesThatAlreadyExisted, IProgressBar progressBar)
        {
            return downloadXml(filePathS3, pathOfFileToSave, overwrite, out filesThatAlreadyExisted, true, progressBar);
        }

        public bool downloadXml(string filePathS3, string pathOfFileToSave, bool overwrite, out int filesThatAlreadyExisted, bool getXmlLocalPath, IProgressBar progressBar)
        {
            // One left-to-right pass: "a//b" becomes "a/b", while "a///b" becomes "a//b".
            filePathS3 = filePathS3.Replace("//", "/");
            filesThatAlreadyExisted = 0;
            var getObjectRequest = this.getObjectRequest(filePathS3, true);
            using (GetObjectResponse response = Context.GetObject(getObjectRequest))
            {
                if (progressBar != null)
                {
                    response.WriteObjectProgressEvent += new EventHandler<WriteObjectProgressArgs>(progressBar.response_WriteObjectProgressEvent);
                }

                string fullPath = string.Empty;

                // When false, pathOfFileToSave is used verbatim as the full local file name.
                if (getXmlLocalPath)
                {
                    fullPath = gettingXmlLocalPathToSave(pathOfFileToSave);
                }
                else
                {
                    fullPath = pathOfFileToSave;
                }

                if (File.Exists(fullPath))
                {
                    if (overwrite)
                    {
                        response.WriteResponseStreamToFile(fullPath);
                    }

                    filesThatAlreadyExisted += 1;
                }
                else
                {
                    response.WriteResponseStreamToFile(fullPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the whole object into memory in 32 KB reads so the returned stream outlives the
        /// response, which is disposed when the using block ends; the caller owns the MemoryStream.
        /// </summary>
        public Stream DownloadXmlStream(string filePathS3, bool withPrekey = true)
        {
            filePathS3 = filePathS3.Replace("//", "/");
            var getObjectRequest = this.getObjectRequest(filePathS3, withPrekey);
            using (GetObjectResponse response = Context.GetObject(getObjectRequest))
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

                // Rewound so the caller reads from the first byte instead of the end left by the
                // copy.
                output.Position = 0;
                return output;
            }
        }

        /// <summary>
        /// DownloadXmlStream under the name the download centre calls: PreKey is added unless
        /// withPrekey is false.
        /// </summary>
        public Stream DownloadStream(string filePathS3, bool withPrekey = true)
        {
            return DownloadXmlStream(filePathS3, withPrekey);
        }

        /// <summary>
        /// Writes to pathOfFileToSave exactly as given, with no slash collapsing, no existence
        /// check and no progress reporting.
        /// </summary>
        public bool DownloadXmlWeb(string filePathS3, string pathOfFileToSave)
        {
            var getObjectRequest = this.getObjectRequest(filePathS3, true);
            using (GetObjectResponse response = Context.GetObject(getObjectRequest))
            {
                response.WriteResponseStreamToFile(pathOfFileToSave);
            }

            return true;
        }

        /// <summary>
        /// Downloads every key returned by a single ListObjects call, keeping each key's path under
        /// whereToSave and never overwriting existing local files.
        /// </summary>
        public bool DownloadFile(string filePathS3, string whereToSave)
        {
            var listObjectRequest = getRequestAllSub2(filePathS3, int.MaxValue);

            var responseS3 = Context.ListObjects(listObjectRequest);

            foreach (S3Object s3Object in responseS3.S3Objects)
            {
                int filesThatAlreadyExisted = -1;
                // Keys from a listing are passed through the without-PreKey request builder; the
                // per-file count is discarded.
                downloadFile(s3Object.Key, whereToSave, false, false, out filesThatAlreadyExisted, null, true);
            }

            return true;
        }

        /// <summary>
        /// Downloads the object at PreKey + filePathS3 to the local file whereToSave (its complete
        /// name), overwriting it.
        /// </summary>
        public bool downloadFileForCompleteName(string filePathS3, string whereToSave)
        {
            int filesThatAlreadyExisted;
            // getXmlLocalPath false makes downloadXml write to whereToSave exactly as passed.
            return downloadXml(filePathS3, whereToSave, true, out filesThatAlreadyExisted, false, null);
        }

        /// <summary>
        /// Downloads one key of a listing (full key, PreKey included) into whereToSave + folderPath
        /// under the key's last segment; a folder key (ending in "/") only creates that local folder.
        /// </summary>
        public bool downloadFilesAndFolders(string filePathS3, string folderPath, string whereToSave, IProgressBar progressBar)
        {
            // Plain string concatenation, so whereToSave and folderPath must already end with a
            // separator. Example: "C:\\dl\\" + "docs\\" with key "x/docs/a.xml" writes
            // "C:\\dl\\docs\\a.xml".
            var localFolder = whereToSave + folderPath;
            if (filePathS3.EndsWith("/"))
            {
                Directory.CreateDirectory(localFolder);
                return true;
            }

            using (GetObjectResponse response = Context.GetObject(getObjectRequestWithoutPreKey(filePathS3)))
            {
                if (progressBar != null)
                {
                    response.WriteObjectProgressEvent += new EventHandler<WriteObjectProgressArgs>(progressBar.response_WriteObjectProgressEvent);
                }
                response.WriteResponseStreamToFile(localFolder + filePathS3.Split('/').Last());
            }
            return true;
        }

        /// <summary>
        /// One page of up to MaxObjectsToListing entries; NextMarker is not reset first.
        /// </summary>
        public List<string> listingFilesForDirectoryOfClient(string folderPath, out bool truncated)
        {
            return listingFilesForDirectoryOfClient(folderPath, MaxObjectsToListing, out truncated, false);
        }

        /// <summary>
        /// Lists one page under folderPath and formats each visible object as
        /// name//size//lastModified//path. resetNextMarker clears the stored marker before the
        /// request is built; afterwards NextMarker holds the response's marker when truncated, else
        /// empty, and truncated reports the same.
        /// </summary>
        public List<string> listingFilesForDirectoryOfClient(string folderPath, int maxObjects, out bool truncated, bool resetNextMarker)
        {
            if (resetNextMarker)
            {
                NextMarker = String.Empty;
            }

            var listObjectRequest = getRequest(folderPath, maxObjects);

            List<string> listFileString = new List<string>();
            var response = Context.ListObjects(listObjectRequest);
            {
                foreach (S3Object s3Object in response.S3Objects)
                {
                    // Skips the folder's own placeholder object, whose key equals folderPath.
                    if (s3Object.Key != folderPath)
                    {
                        var path = s3Object.Key;

                        if (UserHaveAccessToFolder(path))
                        {
                            // With cnpj "12", path "12/docs/a.xml" becomes "docs/a.xml"; Replace
                            // removes every occurrence, not only the leading one.
                            path = path.Replace(cnpj + "/", "");
                            // Example: folderPath "12/docs/" and key "12/docs/a.xml" give "a.xml";
                            // any '/' left afterwards is removed too.
                            var fileName = s3Object.Key.Replace(folderPath, string.Empty).Replace("/", string.Empty);
                            // Integer division truncates before formatting: 1,536 bytes gives 1,
                            // printed as "1.00 KB" in a culture with two decimal digits; objects
                            // under 1,000 bytes show 0.
                            var size = (s3Object.Size / 1000).ToString("F") + " KB";
                            var lastModified = s3Object.LastModified;
                            // Fields are joined with "//"; fileName has every '/' removed, while
                            // path keeps its slashes.
                            var separador = "//";
                            listFileString.Add(fileName + separador + size + separador + lastModified + separador + path);
                        }
                    }
                }

                if (response.IsTruncated)
                {
                    truncated = true;
                    NextMarker = response.NextMarker;
                }
                else
                {
                    truncated = false;
                    NextMarker = String.Empty;
                }
            }

            return listFileString;
        }

        /// <summary>
        /// Paging variant that keeps no state: the starting marker comes in as nextMarker and the
        /// next one goes out through nextMarkerReturn, leaving the NextMarker field untouched.
        /// </summary>
        public List<string> listingFilesForDirectoryOfClient(string folderPath, int maxObjects, out bool truncated, string nextMarker, out string nextMarkerReturn)
        {
            var listObjectRequest = getRequestWithNextMarker(folderPath, maxObjects, nextMarker);

            List<string> listFileString = new List<string>();
            var response = Context.ListObjects(listObjectRequest);
            {
                // folderPath gains the client folder before it is compared with keys and stripped
                // from them, so it is given relative to ClientFolderName.
                if (ClientFolderName != null)
                {
                    folderPath = ClientFolderName + folderPath;
                }
                foreach (S3Object s3Object in response.S3Objects)
                {
                    if (s3Object.Key != folderPath)
                    {
                        var path = s3Object.Key;

                        if (UserHaveAccessToFolder(path))
                        {
                            // The client folder is stripped only when there is one (String.Replace
                            // throws on a null or empty value).
                            var fileName = string.IsNullOrEmpty(ClientFolderName) ? s3Object.Key : s3Object.Key.Replace(ClientFolderName, string.Empty);
                            // Overwrites the value just computed, so stripping folderPath takes
                            // precedence whenever one is given.
                            if (!string.IsNullOrEmpty(folderPath))
                                fileName = s3Object.Key.Replace(folderPath, string.Empty);
                            fileName = fileName.Replace("/", string.Empty);
                            var fileNameWithoutReplace = fileName;
                            var size = (s3Object.Size / 1000).ToString("F") + " KB";
                            var lastModified = s3Object.LastModified;
                            path = path.Replace(cnpj + "/", string.Empty);
                            var separador = "//";
                            listFileString.Add(fileNameWithoutReplace + separador + size + separador + lastModified + separador + path);
                        }
                    }
                }

                if (response.IsTruncated)
                {
                    truncated = true;
                    nextMarkerReturn = response.NextMarker;
                }
                else
                {
                    truncated = false;
                    nextMarkerReturn = String.Empty;
                }
            }

            return listFileString;
        }

        /// <summary>
        /// Lists direct children through getRequestFolder with truncateEnable set, so it keeps
        /// requesting while responses come back truncated; the final marker is dropped.
        /// </summary>
        public List<string> listingFoldersAndFilesForDirectoryOfClient(string folderPath, int maxObjects, out List<string> listFileString)
        {
            var nextMarker = String.Empty;
            return listingFoldersAndFilesForDirectoryOfClient(folderPath, maxObjects, out listFileString, false, true, string.Empty, out nextMarker);
        }

        /// <summary>
        /// Listing
        /// </summary>
        public List<string> listingFoldersAndFilesForDirectoryOfClient(string folderPath, int maxObjects, out List<string> listFileString, bool subFoldersIncluded, bool truncateEnable, string nextToken, out string nextMarker)
        {
            // Returns folder names taken from CommonPrefixes and fills listFileString with
            // formatted file entries. nextToken, if given, seeds only the first request. With
            // truncateEnable, each truncated response stores its marker in NextMarkerDirectory and
            // triggers another pass; otherwise one pass runs and nextMarker hands the response's
            // marker back.
            nextMarker = String.Empty;
            NextMarkerDirectory = String.Empty;
            List<string> listFolderString = new List<string>();
            listFileString = new List<string>();

            bool hasContinue = false;

            do
            {
                ListObjectsRequest listObjectRequest = null;
                if (subFoldersIncluded)
                {
                    listObjectRequest = getRequestAllSub(folderPath, maxObjects);
                }
                else
                {
                    listObjectRequest = getRequestFolder(folderPath, maxObjects);
                }

                // Cleared after use so later passes do not reapply the caller's starting marker.
                if (!string.IsNullOrEmpty(nextToken))
                {
                    listObjectRequest.Marker = nextToken;
                    nextToken = null;
                }

                hasContinue = false;

                var response = Context.ListObjects(listObjectRequest);
                {
                    // When a client folder is set, comparison and stripping use the fully prefixed
                    // path. Example: PreKey "p/", ClientFolderName "c/", folderPath "docs/" give
                    // "p/c/docs/".
                    var folderPathEdit = folderPath;
                    if (ClientFolderName != null)
                    {
                        folderPathEdit = PreKey + ClientFolderName + folderPath;

                    }

                    foreach (S3Object s3Object in response.S3Objects)
                    {
                        if (s3Object.Key != folderPathEdit)
                        {
                            var path = s3Object.Key;

                            if (UserHaveAccessToFolder(path))
                            {
                                var fileName = s3Object.Key.Replace(folderPathEdit, string.Empty);
                                if (!string.IsNullOrEmpty(folderPath))
                                    fileName = fileName.Replace(folderPath, string.Empty);
                                fileName = fileName.Replace("/", string.Empty);
                                var fileNameWithoutReplace = fileName;
                                var size = (s3Object.Size / 1000).ToString("F") + " KB";
                                var lastModified = s3Object.LastModified;

                                // With PreKey "p/" and cnpj "12", key "p/12/docs/a.xml" becomes
                                // "docs/a.xml" in the entry.
                                path = path.Replace(PreKey + cnpj + "/", string.Empty);
                                var separador = "//";
                                listFileString.Add(fileNameWithoutReplace + separador + size + separador + lastModified + separador + path);
                            }
                        }
                    }

                    // CommonPrefixes carries the grouped sub-folder prefixes; only they produce
                    // folder names.
                    foreach (var commonPrefix in response.CommonPrefixes)
                    {
                        if (commonPrefix != folderPathEdit)
                        {
                            var commonPrefixL = commonPrefix;
                            // With an empty folderPathEdit the access check is skipped and the
                            // prefix is kept whole until slashes are removed.
                            if (!string.IsNullOrEmpty(folderPathEdit))
                            {
                                if (!UserHaveAccessToFolder(commonPrefixL))
                                {
                                    continue;
                                }

                                // Example: folderPathEdit "p/c/docs/" and prefix "p/c/docs/2020/"
                                // leave "2020/", then "2020" after the slash removal.
                                commonPrefixL = commonPrefix.Replace(folderPathEdit, string.Empty);
                            }

                            commonPrefixL = commonPrefixL.Replace("/", string.Empty);
                            listFolderString.Add(commonPrefixL);
                        }
                    }

                    if (response.IsTruncated && truncateEnable)
                    {
                        NextMarkerDirectory = response.NextMarker;
                        hasContinue = true;
                    }

                    // Set on every pass, so after the loop it holds the last response's marker as
                    // the response reported it.
                    nextMarker = response.NextMarker;
                }
            } while (hasContinue);

            return listFolderString;
        }

        /// <summary>
        /// Retorna full path
        /// </summary>
        public List<string> listingFoldersAndFilesForRemoving(string folderPath, int maxObjects)
        {
            // Collects full keys of every accessible object under folderPath and its subfolders;
            // each truncated response stores its marker in NextMarkerDirectory and triggers
            // another request.
            NextMarkerDirectory = String.Empty;
            List<string> listFolderString = new List<string>();

            bool hasContinue = false;

            do
            {
                ListObjectsRequest listObjectRequest = null;

                listObjectRequest = getRequestAllSub(folderPath, maxObjects);

                hasContinue = false;

                var response = Context.ListObjects(listObjectRequest);
                {
                    foreach (S3Object s3Object in response.S3Objects)
                    {
                        if (UserHaveAccessToFolder(s3Object.Key))
                            listFolderString.Add(s3Object.Key);
                    }

                    if (response.IsTruncated)
                    {
                        NextMarkerDirectory = response.NextMarker;
                        hasContinue = true;
                    }
                }
            } while (hasContinue);

            return listFolderString;

        }

        public List<string> listingFilesForDirectoryOfClientAllSub(string folderPath, out bool truncated)
        {
            return listingFilesForDirectoryOfClientAllSub(folderPath, MaxObjectsToListing, out truncated);
        }

        /// <summary>
        /// Returns full keys of accessible objects from one page under folderPath and all its
        /// subfolders, updating truncated and NextMarker the same way as
        /// listingFilesForDirectoryOfClient.
        /// </summary>
        public List<string> listingFilesForDirectoryOfClientAllSub(string folderPath, int maxObjects, out bool truncated)
        {
            var listObjectRequest = getRequestAllSub(folderPath, maxObjects);

            List<string> listFileString = new List<string>();
            var response = Context.ListObjects(listObjectRequest);
            {
                foreach (S3Object s3Object in response.S3Objects)
                {
                    // Empty keys are skipped before the access check and before Substring, which
                    // would throw at length zero.
                    if (!string.IsNullOrEmpty(s3Object.Key) && UserHaveAccessToFolder(s3Object.Key))
                    {
                        if (!String.IsNullOrEmpty(s3Object.Key.Substring(s3Object.Key.Length - 1, 1)))
                        {
                            listFileString.Add(s3Object.Key);
                        }
                    }
                }

                if (response.IsTruncated)
                {
                    truncated = true;
                    NextMarker = response.NextMarker;
                }
                else
                {
                    truncated = false;
                    NextMarker = String.Empty;
                }
            }
            return listFileString;
        }

        /// <summary>
        /// Calls the single-page listing until a page comes back untruncated and concatenates the
        /// results; each call leaves NextMarker at that page's marker, or empty after the last.
        /// </summary>
        public List<string> listingFilesForDirectoryOfClientAllSubDisableTruncated(string folderPath, int maxObjects)
        {
            bool truncated = false;

            List<string> listFileString = new List<string>();

            do
            {
                listFileString.AddRange(listingFilesForDirectoryOfClientAllSub(folderPath, maxObjects, out truncated));
            } while (truncated);

            return listFileString;
        }

        /// <summary>
        /// Uploads the stream to PreKey + ClientFolderName + s3Path; any exception is swallowed and
        /// becomes false once numOfTries attempts have failed.
        /// </summary>
        public bool UploadFile(Stream fileStream, string s3Path)
        {
            var success = false;
            bool uploadFailed;
            bool isMaxRetries = false;
            int attempts = 0;
            do
            {
                attempts++;
                try
                {
                    // The using disposes fileStream when the attempt ends, and AutoCloseStream
                    // lets the transfer close it as well, so the caller must not use the stream
                    // after this call.
                    using (var stream = fileStream)
                    {
                        // Each attempt builds a new TransferUtility from
                        // ContextRefreshForUpdate().
                        using (var fileTransferUtility = new TransferUtility(ContextRefreshForUpdate()))
                        {
                            var requestS3 = new TransferUtilityUploadRequest();
                            requestS3.BucketName = BucketName;
                            requestS3.InputStream = fileStream;
                            requestS3.AutoCloseStream = true;
                            requestS3.Key = PreKey + ClientFolderName + s3Path;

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
                    if (attempts >= numOfTries)
                    {
                        isMaxRetries = true;
                    }
                }
            } while (uploadFailed && !isMaxRetries);

            return success;
        }

        /// <summary>
        /// Uploads a local file. The key is s3Path as given unless includePreKeyAndClientFolder
        /// adds PreKey + ClientFolderName, which happens once, before the retry loop, so every
        /// attempt uses the same key.
        /// </summary>
        public bool UploadFile(string filePath, string s3Path, IProgressBar progressBar, bool includePreKeyAndClientFolder = false)
        {
            var fail = false;
            int attempts = 0;

            if (includePreKeyAndClientFolder)
            {
                s3Path = PreKey + ClientFolderName + s3Path;
            }

            do
            {
                attempts++;
                try
                {
                    using (var fileTransferUtility = new TransferUtility(ContextRefreshForUpdate()))
                    {
                        TransferUtilityUploadRequest requestS3 = new TransferUtilityUploadRequest();
                        requestS3.AutoCloseStream = false;
                        requestS3.BucketName = BucketName;
                        requestS3.FilePath = filePath;
                        requestS3.Key = s3Path;

                        // A key outside the user's folders returns false at once, without
                        // uploading or retrying.
                        if (!UserHaveAccessToFolder(requestS3.Key))
                        {
                            return false;
                        }
                        if (progressBar != null)
                        {
                            requestS3.UploadProgressEvent += new System.EventHandler<UploadProgressArgs>(progressBar.request_UploadProgressEvent);
                        }

                        fileTransferUtility.Upload(requestS3);
                        fileTransferUtility.Dispose();
                    }

                    // Success returns from inside the loop; the loop only ends by itself once
                    // attempts reaches numOfTries after failures.
                    return true;

                }
                catch (Exception)
                {
                    if (attempts >= numOfTries)
                    {
                        fail = true;
                    }
                }
            } while (!fail);

            return false;
        }

        /// <summary>
        /// Uploads the stream to s3Path exactly as given, with no prefix and no access check;
        /// AutoCloseStream keeps the SDK default.
        /// </summary>
        public bool UploadFileReport(Stream fileStream, string s3Path)
        {
            var success = false;
            bool uploadFailed;
            bool isMaxRetries = false;
            int attempts = 0;
            do
            {
                attempts++;
                try
                {
                    using (var stream = fileStream)
                    {
                        using (var fileTransferUtility = new TransferUtility(ContextRefreshForUpdate()))
                        {
                            var requestS3 = new TransferUtilityUploadRequest()
                            {
                                BucketName = BucketName,
                                InputStream = fileStream,
                                Key = s3Path
                            };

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
                    if (attempts >= numOfTries)
                    {
                        isMaxRetries = true;
                    }
                }
            } while (uploadFailed && !isMaxRetries);

            return success;
        }

        /// <summary>
        /// Same as UploadFileReport but with AutoCloseStream false; the surrounding using still
        /// disposes fileStream after the attempt.
        /// </summary>
        public bool UploadFileEldeRen(Stream fileStream, string s3Path)
        {
            var success = false;
            bool uploadFailed;
            bool isMaxRetries = false;
            int attempts = 0;
            do
            {
                attempts++;
                try
                {
                    using (var stream = fileStream)
                    {
                        using (var fileTransferUtility = new TransferUtility(ContextRefreshForUpdate()))
                        {
                            var requestS3 = new TransferUtilityUploadRequest();
                            requestS3.AutoCloseStream = false;
                            requestS3.BucketName = BucketName;
                            requestS3.InputStream = fileStream;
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
                    if (attempts >= numOfTries)
                    {
                        isMaxRetries = true;
                    }
                }
            } while (uploadFailed && !isMaxRetries);

            return success;
        }

        /// <summary>
        /// Uploads either the file at filePath or, when xml is non-empty, the xml text, to s3Path
        /// without any prefix. exceptionS3 keeps the latest failure, and success, once cleared by a
        /// failed attempt, is never set back to true.
        /// </summary>
        public bool UploadFileS3Task(string filePath, string s3Path, IProgressBar progressBar, out Exception exceptionS3, string xml = "")
        {
            exceptionS3 = null;

            var success = true;
            bool fail;
            bool isMaxRetries = false;
            int attempts = 0;
            do
            {
                attempts++;
                try
                {
                    using (var fileTransferUtility = new TransferUtility(ContextRefreshForUpdate()))
                    {
                        var transferUtilityUploadRequest = new TransferUtilityUploadRequest();
                        transferUtilityUploadRequest.AutoCloseStream = false;
                        transferUtilityUploadRequest.BucketName = BucketName;

                        if (string.IsNullOrEmpty(xml))
                        {
                            transferUtilityUploadRequest.FilePath = filePath;
                        }
                        else
                        {
                            // The generated MemoryStream belongs to the request, so
                            // AutoCloseStream is switched on to let the transfer close it.
                            transferUtilityUploadRequest.InputStream = GenerateStreamFromString(xml);
                            transferUtilityUploadRequest.AutoCloseStream = true;
                        }

                        transferUtilityUploadRequest.Key = s3Path;

                        if (progressBar != null)
                        {
                            transferUtilityUploadRequest.UploadProgressEvent += new EventHandler<UploadProgressArgs>(progressBar.request_UploadProgressEvent);
                        }

                        fileTransferUtility.Upload(transferUtilityUploadRequest);
                    }
                    fail = false;
                }
                catch (Exception amazonException)
                {
                    exceptionS3 = amazonException;
                    success = false;
                    fail = true;
                    if (attempts >= numOfTries)
                    {
                        isMaxRetries = true;
                    }
                }
            } while (fail && !isMaxRetries);

            return success;
        }

        /// <summary>
        /// Probes the key with a metadata request, so no object body is downloaded. Every
        /// exception, not only a missing key, yields false with its message.
        /// </summary>
        public bool KeyExistsInS3(string s3Path, out string message, bool addPreKey)
        {
            message = String.Empty;
            if (addPreKey)
            {
                s3Path = PreKey + s3Path;
            }

            try
            {
                Context.GetObjectMetadata(new GetObjectMetadataRequest()
                {
                    BucketName = BucketName,
                    Key = s3Path
                });
                return true;
            }
            catch (Exception e)
            {
                message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// A StreamWriter over a stream defaults to UTF-8 without a byte-order mark. The writer is
        /// flushed but not disposed, since disposing it would close the MemoryStream; the stream is
        /// rewound to 0 for reading.
        /// </summary>
        public static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Uploads a local file under PreKey + "Log/" + ClientFolderName + s3Path; uploadSucess is
        /// set only after Upload returns.
        /// </summary>
        public void UploadLogFile(string filePath, string s3Path, IProgressBar progressBar, out bool uploadSucess)
        {
            uploadSucess = false;

            var fail = false;
            bool isMaxRetries = false;
            int attempts = 0;
            do
            {
                attempts++;
                try
                {
                    using (var fileTransferUtility = new TransferUtility(ContextRefreshForUpdate()))
                    {
                        TransferUtilityUploadRequest requestS3 = new TransferUtilityUploadRequest();
                        requestS3.AutoCloseStream = false;
                        requestS3.BucketName = BucketName;
                        requestS3.FilePath = filePath;
                        requestS3.Key = PreKey + "Log/" + ClientFolderName + s3Path;

                        // break leaves the do loop, not only the using block, so a rejected key
                        // ends the method with uploadSucess false.
                        if (!UserHaveAccessToFolder(requestS3.Key))
                        {
                            break;
                        }
                        if (progressBar != null)
                        {
                            requestS3.UploadProgressEvent += new System.EventHandler<UploadProgressArgs>(progressBar.request_UploadProgressEvent);
                        }

                        fileTransferUtility.Upload(requestS3);
                        fileTransferUtility.Dispose();
                        uploadSucess = true;
                    }

                    fail = false;
                }
                catch (Exception)
                {
                    fail = true;
                    if (attempts >= numOfTries)
                    {
                        isMaxRetries = true;
                    }
                }
            } while (fail && !isMaxRetries);
        }

        /// <summary>
        /// Conta GB utilizado
        /// </summary>
        /// <returns>return em byte</returns>
        public long CountGBForClientFolder(string pathToCount)
        {
            // Sums Size over every object under pathToCount + "/" across all pages of up to 1000
            // keys; the result is in bytes. Example: objects of 1,500 and 2,500 bytes give 4000.
            // NextMarker is cleared first and holds each truncated page's marker while the loop
            // runs.
            NextMarker = string.Empty;

            var success = false;
            long total = 0;
            do
            {
                var listObjectRequest = getRequestAllSub(pathToCount + "/", 1000);

                var response = Context.ListObjects(listObjectRequest);
                {
                    S3Object s3Object;
                    var count = response.S3Objects.Count;

                    for (int i = 0; i < count; i++)
                    {
                        s3Object = response.S3Objects[i];
                        total += s3Object.Size;
                    }

                    if (response.IsTruncated)
                    {
                        success = true;
                        NextMarker = response.NextMarker;
                    }
                    else
                    {
                        success = false;
                        NextMarker = String.Empty;
                    }
                }
            } while (success);
            return total;
        }

        /// <summary>
        /// Deletes the given keys in one request, then, for each folder, lists every key beneath it
        /// and deletes those too, reusing the same request object. Returns an empty string on
        /// success or a message naming each failed key; only DeleteObjectsException is caught, so
        /// other errors propagate.
        /// </summary>
        public string removeFiles(List<KeyVersion> listS3Files, List<string> folders)
        {
            DeleteObjectsRequest dor = new DeleteObjectsRequest();
            dor.BucketName = BucketName;
            dor.Objects = listS3Files;
            // Quiet mode makes S3 report only the keys it failed to delete.
            dor.Quiet = true;

            try
            {
                if (listS3Files.Count > 0)
                {
                    Context.DeleteObjects(dor);
                    {
                    }
                }

                foreach (string folder in folders)
                {
                    bool hasRun = false;
                    do
                    {
                        // Brings the folder to ClientFolderName + relative path whatever prefix it
                        // arrived with. Example: PreKey "p/", ClientFolderName "c/", folder
                        // "p/c/docs/" gives "c/docs/"; a bare "docs/" also gives "c/docs/".
                        var folderRemove = ClientFolderName + folder.Replace(PreKey + ClientFolderName, String.Empty);
                        List<string> listSubFiles = new List<string>();
                        // The removal listing returns full keys, so they go straight into
                        // KeyVersion without being prefixed again.
                        var listSubFolder = listingFoldersAndFilesForRemoving(folderRemove, 1000);
                        var keys = new List<KeyVersion>();
                        foreach (var item in listSubFolder)
                        {
                            keys.Add(new KeyVersion { Key = item });
                        }

                        if (keys.Count > 0)
                        {
                            dor.Objects = keys;
                            dor.Quiet = true;
                            Context.DeleteObjects(dor);
                            {
                            }
                        }

                        var keys1 = new List<KeyVersion>();
                        foreach (var item in listSubFiles)
                        {
                            keys1.Add(new KeyVersion { Key = item });
                        }

                        if (keys1.Count > 0)
                        {
                            dor.Objects = keys1;
                            dor.Quiet = true;
                            Context.DeleteObjects(dor);
                            {
                            }
                        }

                    } while (hasRun);
                }
            }
            catch (DeleteObjectsException doe)
            {
                DeleteObjectsResponse errorResponse = doe.Response;
                // DeleteErrors names each key the service refused; without it only a generic
                // message is returned.
                if (errorResponse.DeleteErrors != null)
                {
                    var message = "Error ao tentar remover os arquivos: \n";
                    foreach (DeleteError de in errorResponse.DeleteErrors)
                    {
                        message += "Arquivo: " + de.Key + "Mensagem: " + de.Message + "\n";
                    }

                    return message;
                }
                else
                {
                    return "Ocorreu um erro ao tentar remover o(s) arquivo(s). Por favor, tente novamente.";
                }
            }

            return "";
        }

    }
}
