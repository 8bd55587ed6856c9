/*
 * Extends the S3 request builder with folder listing, downloading, folder creation and directory
 * upload for one client's S3 area. Listings build requests through the inherited builders and page
 * through results by storing the response's NextMarker in NextMarker or NextMarkerDirectory,
 * repeating while the response is truncated. Downloads are handed to one lazily created static
 * S3Files object, which lists file keys page by page and downloads each. The credential-copy
 * constructor takes the identity fields from another AWSCredentials object, so the new instance
 * acts for the same user.
 */
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System;
using System.Collections.Generic;
using System.IO;

namespace AWSHelper.S3
{
    public class S3Directory : S3Client
    {
        /// <summary>
        /// Shared by every S3Directory in the process and built with no arguments, so nothing from
        /// this instance, such as its copied credentials, is passed to it.
        /// </summary>
        static S3Files s3Files;
        static S3Files S3Files {
            get {
                if(s3Files == null) {
                    s3Files = new S3Files();
                }
                return s3Files;
            }
        }


        /// <summary>
        /// Copies each identity field from creds after the base constructor has run; the two
        /// objects stay independent afterwards.
        /// </summary>
        public S3Directory(AWSCredentials creds) : base(){
            cnpj = creds.cnpj;
            email = creds.email;
            sessionGuid = creds.sessionGuid;
            expirationOfCreds = creds.expirationOfCreds;
            iBin = creds.iBin;
            ICredentialsType = creds.ICredentialsType;
            application = creds.application;
        }

        public S3Directory() : base() { }

        
        /// <summary>
        /// Uses ClientFolderName as the key with no PreKey in front, unlike the list requests,
        /// which add PreKey.
        /// </summary>
        public S3DirectoryInfo getMainDirectoryOfClient()
        {
            S3DirectoryInfo directoryInfo = new S3DirectoryInfo(Context, BucketName, ClientFolderName);
            return directoryInfo;
        }
        public S3DirectoryInfo getDirectoryOfClient(string folderPath) {
            S3DirectoryInfo directoryInfo = new S3DirectoryInfo(Context, BucketName, folderPath);
            return directoryInfo;
        }
        /// <summary>
        /// The two names are joined with no separator, so localClientFolderName must end in a path
        /// separator. Creating an existing folder is skipped, and the method returns true in both
        /// cases.
        /// </summary>
        public bool createFolder(string folderName, string localClientFolderName) {
            DirectoryInfo folder = new DirectoryInfo(localClientFolderName + folderName);
            if (!folder.Exists) {
                folder.Create();
            }
            return true;
        }

        /// <summary>
        /// Each folder is downloaded in full, including all its pages, before any single file is
        /// fetched. The count of files that were not downloaded is discarded, and true is returned
        /// whatever happened.
        /// </summary>
        public bool downloadObject(List<string> folders, List<string> files) {
            foreach (string folder in folders) {
                downloadObject(folder);
            }
            foreach (string filePath in files) {
                int notDownloaded = 0;
                S3Files.downloadFile(filePath, true, out notDownloaded, null);
            }
            return true;
        }
        public bool downloadObject( string folder) {
            bool haveMoreFiles = false;

            do
            {
                // The listing uses the folder passed in. The loop runs
                // until S3Files reports that no more pages remain.
                List<string> lsFiles =  S3Files.listingFilesForDirectoryOfClientAllSub(folder, out haveMoreFiles);
                foreach (string filePath in lsFiles) {
                    // Receives the count of files not downloaded; it is overwritten for each file
                    // and never read.
                    int notDownloaded = 0;
                    S3Files.downloadFile(filePath, true, out notDownloaded, null);
                }
            } while (haveMoreFiles);

            return false;
        }

        public List<string> listingFoldersForDirectoryOfClient() { return listingFoldersForDirectoryOfClient(CurrentFolder, MaxObjectsToListing); }

        public List<string> listingFoldersForDirectoryOfClient(string folderPath) { return listingFoldersForDirectoryOfClient(folderPath, MaxObjectsToListing); }
        /// <summary>
        /// Returns only folder names with the full prefix and every "/" removed. Example: PreKey
        /// "Cofre/", ClientFolderName "123/", folderPath "2020/" lists prefix "Cofre/123/2020/",
        /// and the entry "Cofre/123/2020/01/" becomes "01".
        /// </summary>
        public List<string> listingFoldersForDirectoryOfClient(string folderPath, int maxObjects)
        {
            // por algum motivo da amazon (que não sei) as pastas retornam com um marker para a próxima solicitação, por isso o while e o getRequestFolder 
            NextMarkerDirectory = string.Empty;

            // Names from every page are collected into this one list before it is returned.
            List<string> ls = new List<string>();
            bool haveMoreObjects = false;

            do
            {
                ListObjectsRequest listRequest = getRequestFolder(folderPath, maxObjects);
                // Reset on each pass so the loop ends unless this page reports truncation.
                haveMoreObjects = false;

                ListObjectsResponse listResponse = Context.ListObjects(listRequest);
                    {
                        string currentDirectory = folderPath;
                        if (ClientFolderName != null)
                            currentDirectory = PreKey + ClientFolderName + folderPath;
                        foreach (string content in listResponse.CommonPrefixes)
                        {
                            // Skips an entry equal to the listed folder itself, so the parent
                            // folder never appears among its own children.
                            if (content != currentDirectory)
                            {
                                string folder = content;
                                if (!string.IsNullOrEmpty(currentDirectory))
                                {
                                    folder = content.Replace(currentDirectory, string.Empty);
                                }
                                folder = folder.Replace("/", string.Empty);
                                ls.Add(folder);
                            }
                        }
                        // When the page is not truncated, NextMarkerDirectory keeps the previous
                        // page's value; the next call clears it before listing.
                        if (listResponse.IsTruncated)
                        {
                            NextMarkerDirectory = listResponse.NextMarker;
                            haveMoreObjects = true;
                        }

                    }
                } while (haveMoreObjects);
                return ls;

        }
        /// <summary>
        /// Reads a single page and continues from the current NextMarker, so repeated calls walk
        /// through the pages. Entries are returned as full prefixes, and NextMarker is left as ""
        /// once the last page has been read.
        /// </summary>
        public List<string> listingFoldersForDirectoryOfClientSubDirectory(string folderPath, int maxObjects) {
            ListObjectsRequest listRequest = getRequestAllSub(folderPath, maxObjects);
            List<string> ls = new List<string>();
            
            ListObjectsResponse listResponse = Context.ListObjects(listRequest);
            {

                foreach (string content in listResponse.CommonPrefixes)
                {

                    ls.Add(content);
                }
                if (listResponse.IsTruncated)
                {
                    NextMarker = listResponse.NextMarker;
                }
                else
                {
                    NextMarker = "";
                }
            }
            return ls;

        }
        /// <summary>
        /// Pass resetTrucated true to start again from the first page, then false on later calls
        /// until NextMarker comes back as "".
        /// </summary>
        public List<string> listingFoldersForDirectoryOfClientSubDirectory(string folderPath, int maxObjects, bool resetTrucated)
        {
            if (resetTrucated) {
                NextMarker = "";
            }
            ListObjectsRequest listRequest = getRequestAllSub(folderPath, maxObjects);
            List<string> ls = new List<string>();
            
            ListObjectsResponse listResponse = Context.ListObjects(listRequest);
                {

                    foreach (string content in listResponse.CommonPrefixes)
                    {

                        ls.Add(content);
                    }
                    if (listResponse.IsTruncated)
                    {
                        NextMarker = listResponse.NextMarker;
                    }
                    else
                    {
                        NextMarker = "";
                    }
                }
                return ls;

        }

        public bool uploadFiles(string filePath, string s3Path)
        {
            PutObjectRequest putRequest1 = new PutObjectRequest
            {
                BucketName = BucketName,
                Key = filePath
            };
            using (MemoryStream memoryObject = new MemoryStream())
            {
                using (FileStream fileObject = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {

                }
                putRequest1.InputStream = memoryObject;
            }
            return false;
        }
        /// <summary>
        /// Uploads every file under the local directory, subfolders included, using s3Path exactly
        /// as given as the key prefix, with no PreKey or client folder added.
        /// TransferUtility.UploadDirectory blocks until the upload finishes.
        /// </summary>
        public void uploadDirectory(string directory, string s3Path)
        {
            TransferUtilityUploadDirectoryRequest request = new TransferUtilityUploadDirectoryRequest
            {
                BucketName = BucketName,
                Directory = directory,
                KeyPrefix = s3Path,
                SearchOption = System.IO.SearchOption.AllDirectories
            };
            request.UploadDirectoryProgressEvent +=
                new EventHandler<UploadDirectoryProgressArgs>
                    (uploadDirectoryProgressCallback);

            TransferUtility fileTransferUtility = new TransferUtility(Context);
            fileTransferUtility.UploadDirectory(request);
        }



        /// <summary>
        /// Writes the total file count, the number of files uploaded so far and the bytes sent for
        /// the current file.
        /// </summary>
        private void uploadDirectoryProgressCallback(object sender, UploadDirectoryProgressArgs e)
        {
            Console.WriteLine(
                "Total: " + e.TotalNumberOfFiles +
                " - Transferido: " + e.NumberOfFilesUploaded +
                "\nPorcentagem: " + e.TransferredBytesForCurrentFile);
        }
        public bool createFolder(string fullFolderName) { return createFolder(fullFolderName, false); }
        /// <summary>
        /// Unless fullpathWithClientCNPJ is true, the name is placed under the client's area:
        /// "2021/" becomes "Cofre/123/2021/" for the values above. Returns true only when a folder
        /// was created, and false when it already existed.
        /// </summary>
        public bool createFolder(string fullFolderName, bool fullpathWithClientCNPJ) {
            if (!fullpathWithClientCNPJ) {
                fullFolderName = ClientFolderNameWithKey + fullFolderName;
            }

            S3DirectoryInfo folder = new S3DirectoryInfo(Context, BucketName, fullFolderName);
            if(!folder.Exists) {
                folder.Create();
                return true;
            }
            return false;
        } 


    }
}
