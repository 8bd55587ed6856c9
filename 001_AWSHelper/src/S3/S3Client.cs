/*
 * Builds Amazon S3 requests scoped to one client's key area and maps S3 keys to local file paths.
 * Keys are formed as PreKey + ClientFolderName + a folder path, and ClientFolderName gains
 * RestrictFilePath and a slash when that is set. The list request builders copy the paging markers
 * kept in NextMarker or NextMarkerDirectory into the request, so callers must set or clear those
 * fields before building a request. The bucket name is read once from app settings and cached for
 * the whole process. UserHaveAccessToFolder compares a requested path against the prefixes this
 * client may use.
 */
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System;
using System.Configuration;
using System.IO;

namespace AWSHelper.S3
{
    public class S3Client : AWSCredentials
    {
        /// <summary>
        /// Shared by all instances; the first read of BucketName fills it, and it is never reset
        /// afterwards.
        /// </summary>
        static string bucketName = null;
        /// <summary>
        /// Page size used by the request and listing overloads that take no maxObjects argument.
        /// </summary>
        static int maxObjectsToListing = 20;
        string clientFolderName = "";
        
        string currentFolder;
        string restrictFilePath = null;
        /// <summary>
        /// Every list key and most object keys built here start with this value, so changing it
        /// moves the whole key space of this instance.
        /// </summary>
        public string PreKey = "Cofre/";
        string nextMarker = ""; //List continue token. 
        /// <summary>
        /// Marker for folder listings, kept apart from nextMarker so paging through folders and
        /// paging through files do not overwrite each other.
        /// </summary>
        string nextMarkerDirectory="";
        string localClientFolder ="";

        public string RestrictFilePath { get { return restrictFilePath; } set { restrictFilePath = value; } }
        /// <summary>
        /// The getter concatenates with no separator of its own, so clientFolderName is expected to
        /// end in "/": with "123/" and RestrictFilePath "A" it returns "123/A/", while "123" would
        /// give "123A/".
        /// </summary>
        public string ClientFolderName {
            get {
                if (!string.IsNullOrEmpty(RestrictFilePath)) {
                    return clientFolderName + RestrictFilePath + "/";
                }
                return clientFolderName;
            }
            set { clientFolderName = value; }
        }
        /// <summary>
        /// Same as ClientFolderName with PreKey in front, for example "Cofre/123/A/" with the
        /// values above.
        /// </summary>
        public string ClientFolderNameWithKey { get {
                if(!string.IsNullOrEmpty(RestrictFilePath)) {
                    return PreKey+clientFolderName+ RestrictFilePath + "/";
                }
                return PreKey + clientFolderName;
            } }
        protected string CurrentFolder {
            get {
                return currentFolder;
            }
            set { currentFolder = value; }
        }
        /// <summary>
        /// Reads the "cofrebucketbkp" app setting on first use and falls back to a fixed name when
        /// the setting is missing or empty; because the result is cached statically, later changes
        /// to the setting are not seen.
        /// </summary>
        public static string BucketName
        {
            get
            {
                if (string.IsNullOrEmpty(bucketName))
                {
                    string cofrebucketbkp = ConfigurationSettings.AppSettings["cofrebucketbkp"];
                    if (!string.IsNullOrEmpty(cofrebucketbkp))
                    {
                        bucketName = cofrebucketbkp;
                    }
                    else
                    {
                        bucketName = "CofreIXVETEC";
                    }
                }
                return bucketName;
            }
        }
        protected static int MaxObjectsToListing { get { return maxObjectsToListing; } }
        protected string NextMarker { get { return nextMarker; }set { nextMarker = value; } }
        protected string NextMarkerDirectory { get { return nextMarkerDirectory; } set { nextMarkerDirectory = value; } }

        public string LocalClientFolder { get { return localClientFolder; } set { localClientFolder = value; } }
        /// <summary>
        /// Uses Windows backslash separators, matching the "/" to "\" conversion in the local path
        /// methods below.
        /// </summary>
        protected string LocalXmlClientFolder { get { return localClientFolder+ @"\XML\"; } }

        /// <summary>
        /// Prints the first page (at most 5 entries) under the "Cliente/" prefix, first the folder
        /// prefixes and then the objects, and then the top-level files of the same area seen
        /// through S3DirectoryInfo.
        /// </summary>
        public void TestingListing() {
            ListObjectsRequest listRequest = new ListObjectsRequest();
            listRequest.BucketName = BucketName;
            listRequest.Prefix = @"Cliente/";
            listRequest.Delimiter = "/";
            listRequest.MaxKeys = 5;

                ListObjectsResponse listResponse = Context.ListObjects(listRequest);
                {
                    foreach (string content in listResponse.CommonPrefixes)
                    {
                        Console.WriteLine("key = {0} size = {1}",
                            content, content);
                    }
                    Console.WriteLine("================");
                    foreach (S3Object content in listResponse.S3Objects)
                    {
                        Console.WriteLine("key = {0} size = {1}",
                            content.Key, content.Size);
                    }
                }

            S3DirectoryInfo objDirectoryInfo = new S3DirectoryInfo(Context, BucketName, @"Cliente");
            foreach (S3FileInfo s3FileInfo in objDirectoryInfo.GetFiles("*", SearchOption.TopDirectoryOnly))
            {
                Console.WriteLine(s3FileInfo.Name);
                Console.WriteLine(s3FileInfo.FullName);
            }
            Console.WriteLine(objDirectoryInfo.Exists);
            Console.WriteLine(objDirectoryInfo.FullName);
        }
        
        /// <summary>
        /// Releases the Context client that every request in this class and its subclasses is sent
        /// through.
        /// </summary>
        public void DisposeContext() {
            Context.Dispose();
        }


        protected ListObjectsRequest getRequest() { return getRequest(CurrentFolder, MaxObjectsToListing); }
        protected ListObjectsRequest getRequest(string folderPath) { return getRequest(folderPath, MaxObjectsToListing); }
        /// <summary>
        /// The "/" delimiter limits the result to one level: keys directly under the prefix come
        /// back as objects, deeper ones are grouped into CommonPrefixes. Example: PreKey "Cofre/",
        /// ClientFolderName "123/", folderPath "2020/" gives prefix "Cofre/123/2020/".
        /// </summary>
        protected ListObjectsRequest getRequest(string folderPath, int maxObjects) {
            return new ListObjectsRequest
            {
                BucketName = BucketName,
                Prefix = PreKey + ClientFolderName + folderPath,
                Delimiter = "/",
                MaxKeys = maxObjects,
                Marker = NextMarker
            };
        }
        /// <summary>
        /// Same as getRequest, but the marker is taken from the argument, so NextMarker is neither
        /// read nor changed.
        /// </summary>
        protected ListObjectsRequest getRequestWithNextMarker(string folderPath, int maxObjects,string nextMarker) {
            return new ListObjectsRequest
            {
                BucketName = BucketName,
                Prefix = PreKey + ClientFolderName + folderPath,
                Delimiter = "/",
                MaxKeys = maxObjects,
                Marker = nextMarker
            };
        }
        /// <summary>
        /// Same prefix and delimiter as getRequest, but paging continues from NextMarkerDirectory,
        /// which the folder listing maintains.
        /// </summary>
        protected ListObjectsRequest getRequestFolder(string folderPath, int maxObjects) {
            return new ListObjectsRequest
            {
                BucketName = BucketName,
                Prefix = PreKey + ClientFolderName + folderPath,
                Delimiter = "/",
                MaxKeys = maxObjects,
                Marker = NextMarkerDirectory
            };
        
        }
        /// <summary>
        /// Leaves out ClientFolderName and sets no delimiter, so the caller passes the whole path
        /// after PreKey and the listing is not limited to one level.
        /// </summary>
        protected ListObjectsRequest getRequestAllSub(string folderPath, int maxObjects) {
            return new ListObjectsRequest
            {
                BucketName = BucketName,
                Prefix = PreKey + folderPath,
                MaxKeys = maxObjects,
                Marker = NextMarker
            };

        }
        /// <summary>
        /// Same prefix rule as getRequestAllSub but with the "/" delimiter, so only one level is
        /// returned.
        /// </summary>
        protected ListObjectsRequest getRequestAllSub2(string folderPath, int maxObjects) {
            return new ListObjectsRequest
            {
                BucketName = BucketName,
                Prefix = PreKey + folderPath,
                Delimiter = "/",
                MaxKeys = maxObjects,
                Marker = NextMarker
            };

        }
        /// <summary>
        /// Pass withPrekey false when filePathS3 is already a complete key, for example one
        /// returned by a listing.
        /// </summary>
        protected GetObjectRequest getObjectRequest( string filePathS3, bool withPrekey=true)
        {
            GetObjectRequest request = new GetObjectRequest();
            request.BucketName = BucketName;
            if(withPrekey) {
                request.Key = PreKey + filePathS3;
            } else {
                request.Key = filePathS3;
            }
            return request;
        }
        /// <summary>
        /// Equivalent to getObjectRequest(filePathS3, false).
        /// </summary>
        protected GetObjectRequest getObjectRequestWithoutPreKey(string filePathS3)
        {
            GetObjectRequest request = new GetObjectRequest
            {
                BucketName = BucketName,
                Key = filePathS3
            };
            return request;
        }
        public string gettingLocalPathToSave(string pathS3) {
            // Replace removes every occurrence, not only a leading one. Example: with cnpj "123",
            // "Cofre/123/2020/a.xml" becomes "/2020/a.xml", then "\2020\a.xml", appended to
            // LocalClientFolder.
            pathS3 = pathS3.Replace(PreKey + cnpj, "");
            pathS3 = pathS3.Replace("/", @"\");
            string localPath = LocalClientFolder + pathS3;
            return localPath;
        
        }
        /// <summary>
        /// changes the preKey+CLIENT_CNPJ of s3Path to the whereToSave
        /// </summary>
        /// <param name="whereToSave">The local path were the file will be saved</param>
        /// <param name="pathS3">s3Path where the file is, it takes the parts prefixKey and CLIENT_CNPJ and changes</param>
        /// <returns></returns>
        public string gettingLocalPathToSave(string whereToSave, string pathS3) {
            // PreKey and cnpj are removed separately, so a cnpj folder is removed wherever it
            // appears in the path, not only at the start.
            pathS3 = pathS3.Replace(PreKey, string.Empty);
            // Example: "Cofre/123/a.xml" becomes "123/a.xml" after the PreKey step, "/a.xml" here,
            // then "\a.xml", and the result is whereToSave + "\a.xml".
            pathS3 = pathS3.Replace(cnpj + "/", "/");
            pathS3 = pathS3.Replace("/", @"\");
            string localPath = whereToSave + pathS3;
            return localPath;

        }
        /// <summary>
        /// Same mapping as the one-argument gettingLocalPathToSave, but the result is placed under
        /// the XML subfolder of LocalClientFolder.
        /// </summary>
        public string gettingXmlLocalPathToSave( string pathS3) {
            pathS3 = pathS3.Replace(PreKey + cnpj, "");
            pathS3 = pathS3.Replace("/", @"\");
            string localPath = LocalXmlClientFolder + pathS3;
            return localPath;

        }

        /// <summary>
        /// Restricts every request to s3 folder for security reasons
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public bool UserHaveAccessToFolder(string folderPath) {
            // The check is a plain prefix comparison, with no normalisation of the path. Paths
            // under "ReportIxvetec" are allowed for every client.
            if(folderPath.StartsWith(PreKey+ClientFolderName) ||
                folderPath.StartsWith(PreKey + "XML/" + ClientFolderName) 
                || folderPath.StartsWith(PreKey + "XML/" + "CFe/" + ClientFolderName)
                || folderPath.StartsWith("ReportIxvetec")
                ) {
                // With PreKey "Cofre/" and ClientFolderName "123/", paths starting "Cofre/123/",
                // "Cofre/XML/123/" or "Cofre/XML/CFe/123/" pass here; anything else is refused.
                return true;
            }
            return false;
        }
    }
}
