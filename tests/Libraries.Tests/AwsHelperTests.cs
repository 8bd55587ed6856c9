/*
 * Tests the S3 file helpers against a local moto server that the test class shares through
 * IClassFixture. MotoServer starts the server process, sets AWS_ENDPOINT_URL_S3 and creates the
 * bucket before any test runs. Each AwsHelperTests instance then gets a new client folder name and
 * its own local work directory, and builds S3Files or S3Directory objects from AWSCredentials
 * whose ICredentialsType is StsCredentials. StsCredentials makes AssumeRole calls against the same
 * server and records each call, so a test can see when credentials are renewed.
 * AwsHelperUtilityTests checks that the upload key layout matches the key built on the read side.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;
using AWSHelper;
using AWSHelper.S3;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// Starts the local S3/STS server (python3 -m moto.server) on a free port, creates the bucket and
    /// points the AWS clients at it through AWS_ENDPOINT_URL_S3.
    /// </summary>
    public class MotoServer : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can stop the server when the fixture is torn down.
        /// </summary>
        private readonly Process process;
        public string Url { get; }

        public MotoServer()
        {
            // Binding to port 0 makes the OS choose a free port. The listener is stopped right
            // away so the server process can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            process = Process.Start(new ProcessStartInfo("python3", "-m moto.server -H 127.0.0.1 -p " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // The empty handlers, together with BeginOutputReadLine and BeginErrorReadLine, keep
            // draining the redirected output. Otherwise the server could block once a pipe buffer
            // fills.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // This is process-wide, so it stays set for every later test in the run, not only this
            // fixture.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", Url);

            // Dummy keys and path-style addressing against the local URL. This client only creates
            // the bucket.
            var client = new AmazonS3Client("test", "test", new AmazonS3Config { ServiceURL = Url, ForcePathStyle = true });
            // Retries PutBucket while the server is still starting, sleeping 200 ms between tries.
            // The filter stops catching once i reaches 100, so after about 20 s the next failure
            // propagates and the fixture fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    client.PutBucket(new PutBucketRequest { BucketName = S3Client.BucketName });
                    break;
                }
                catch (Exception) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            // The process is killed only while it still runs, and its handle is always released.
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
        }
    }

    /// <summary>Temporary credentials by STS AssumeRole on the local server, as the server side's AmazonContext gets them.</summary>
    public class StsCredentials : AWSHelper.S3.ICredentials
    {
        private readonly string url;
        /// <summary>
        /// Each call appends its cleanSession argument in call order. This shows how many
        /// credential fetches happened and which of them asked for a clean session.
        /// </summary>
        public List<bool> Requests { get; } = new List<bool>();
        /// <summary>
        /// When set, replaces the expiry the server returned, so a test can hand out credentials
        /// that are already expired.
        /// </summary>
        public DateTime? Expiration { get; set; }

        public StsCredentials(string url) { this.url = url; }

        public Credentials GetTemporaryCredentialsWEB(string folderName, bool cleanSession)
        {
            Requests.Add(cleanSession);
            // A new STS client on the local server for every call, with dummy keys.
            var sts = new AmazonSecurityTokenServiceClient("test", "test", new AmazonSecurityTokenServiceConfig { ServiceURL = url });
            var credentials = sts.AssumeRole(new AssumeRoleRequest
            {
                RoleArn = "arn:aws:iam::123456789012:role/cofre",
                RoleSessionName = folderName,
                DurationSeconds = 3600
            }).Credentials;
            if (Expiration != null)
                credentials.Expiration = Expiration.Value;
            return credentials;
        }

        public string GetTemporaryCredentialsS3FORM(string email, string password)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>Counts the progress events, which the SDK raises on a background thread.</summary>
    public class ProgressRecorder : IProgressBar
    {
        /// <summary>
        /// Public fields so that Interlocked can take them by ref. Tests read them while the SDK's
        /// thread may still be incrementing them.
        /// </summary>
        public int Downloads;
        public int Uploads;
        public void response_WriteObjectProgressEvent(object sender, WriteObjectProgressArgs e) { Interlocked.Increment(ref Downloads); }
        public void request_UploadProgressEvent(object sender, UploadProgressArgs e) { Interlocked.Increment(ref Uploads); }
    }

    /// <summary>The S3 file manager of 001 (S3Files, S3Directory, S3Client) against the local S3/STS server.</summary>
    public class AwsHelperTests : IClassFixture<MotoServer>, IDisposable
    {
        private readonly MotoServer server;
        /// <summary>
        /// A "1", then the Ticks digits after the fifth, then a random number from 100 to 998.
        /// xUnit builds a new instance for each test, so each test gets its own client folder on
        /// the shared server.
        /// </summary>
        private readonly string cnpj = "1" + DateTime.Now.Ticks.ToString().Substring(5) + new Random().Next(100, 999);
        /// <summary>
        /// A unique local directory for each test, deleted with everything in it by Dispose.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "cofre-s3-tests", Guid.NewGuid().ToString("N"));
        private readonly StsCredentials sts;
        private readonly AWSCredentials credentials;

        public AwsHelperTests(MotoServer server)
        {
            this.server = server;
            Directory.CreateDirectory(work);
            sts = new StsCredentials(server.Url);
            credentials = new AWSCredentials { cnpj = cnpj, email = "user@mail.example", application = "CofreTest", ICredentialsType = sts };
        }

        public void Dispose()
        {
            Directory.Delete(work, true);
        }

        private S3Files NewS3Files(string clientCnpj = null)
        {
            // The trailing slash matters: relative keys then resolve to "Cofre/{cnpj}/{key}", as
            // the asserts below expect.
            return new S3Files(credentials) { ClientFolderName = (clientCnpj ?? cnpj) + "/" };
        }

        private string LocalFile(string name, string text)
        {
            var path = Path.Combine(work, name);
            // Creates the parent folders for nested names such as "up/Docs/file0.txt".
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private void Upload(S3Files s3Files, string relativeKey, string text)
        {
            // The local copy sits under "up/" in the work directory, with the same relative path
            // as its key.
            Assert.True(s3Files.UploadFile(LocalFile("up/" + relativeKey, text), relativeKey, null, true));
        }

        [Fact]
        public void ListsClientFolderPageByPage()
        {
            var s3Files = NewS3Files();
            // The files are 1500, 3000, 4500, 6000 and 7500 bytes long.
            for (int i = 0; i < 5; i++)
                Upload(s3Files, "Docs/file" + i + ".txt", new string('x', 1500 * (i + 1)));
            // A nested file. It should show up only as the folder Sub, never as a file entry of
            // Docs/.
            Upload(s3Files, "Docs/Sub/inner.txt", "inner");

            var pages = new List<List<string>>();
            bool truncated;
            // The first call passes true and the follow-up calls pass false. Paging continues
            // while the out flag reports more.
            pages.Add(s3Files.listingFilesForDirectoryOfClient("Docs/", 2, out truncated, true));
            while (truncated)
                pages.Add(s3Files.listingFilesForDirectoryOfClient("Docs/", 2, out truncated, false));

            // Five files in pages of two give 2, 2 and 1 entries; inner.txt appears in no page.
            Assert.Equal(new[] { 2, 2, 1 }, pages.Select(p => p.Count));
            // Each entry is fields joined by "//". Field 1 holds the size text and field 3 the key
            // path without the client folder.
            var entries = pages.SelectMany(p => p).Select(e => e.Split(new[] { "//" }, StringSplitOptions.None)).ToList();
            Assert.Equal(Enumerable.Range(0, 5).Select(i => "Cofre/Docs/file" + i + ".txt"), entries.Select(e => e[3]));
            // The 1500-byte file is shown as 1 KB. The expected text uses the current culture's
            // "F" format, so the decimal separator doesn't matter.
            Assert.Equal((1L).ToString("F") + " KB", entries[0][1]);

            List<string> files;
            // The page size of 2000 covers everything, so this call returns the one folder Sub and
            // all five files together.
            var folders = s3Files.listingFoldersAndFilesForDirectoryOfClient("Docs/", 2000, out files);
            Assert.Equal(new[] { "Sub" }, folders);
            Assert.Equal(5, files.Count);

            // A caller's marker starts the paged listing once; the later pages follow the responses.
            string marker;
            // Runs on a task with a 10-second limit, so a listing that keeps following markers
            // fails the test instead of hanging it.
            var listing = Task.Run(() => s3Files.listingFoldersAndFilesForDirectoryOfClient("Docs/", 2, out files, false, true, "Cofre/" + cnpj + "/Docs/file0.txt", out marker));
            Assert.True(listing.Wait(TimeSpan.FromSeconds(10)));
            // Starting after the marker file0.txt leaves file1 to file4, gathered across several
            // pages of two. Field 0 is the file name.
            Assert.Equal(Enumerable.Range(1, 4).Select(i => "file" + i + ".txt"), files.Select(f => f.Split(new[] { "//" }, StringSplitOptions.None)[0]));

            // Without a client folder the stateless overload lists the keys instead of throwing.
            Assert.Equal(2, new S3Files(credentials).listingFilesForDirectoryOfClient(cnpj + "/Docs/", 2, out truncated, null, out marker).Count);
        }

        [Fact]
        public void UploadsFileAndDirectoryWithProgress()
        {
            var s3Files = NewS3Files();
            var progress = new ProgressRecorder();
            Assert.True(s3Files.UploadFile(LocalFile("a.xml", "<a/>"), "Notas/a.xml", progress, true));
            // Progress callbacks arrive on another thread, so the test polls for up to 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => progress.Uploads > 0, 5000));

            LocalFile("dir/one.txt", "1");
            LocalFile("dir/deep/two.txt", "2");
            var output = new StringWriter();
            var console = Console.Out;
            // uploadDirectory reports its count on the console, so Console.Out is captured and
            // then restored in finally even if the upload throws.
            Console.SetOut(output);
            try
            {
                // Here the destination is a full key with the "Cofre/" prefix, not a relative one.
                new S3Directory(credentials) { ClientFolderName = cnpj + "/" }.uploadDirectory(Path.Combine(work, "dir"), "Cofre/" + cnpj + "/Pasta");
            }
            finally
            {
                Console.SetOut(console);
            }
            // Both files count, including the one in the nested "deep" folder.
            Assert.Contains("Total: 2", output.ToString());

            var keys = s3Files.listingFilesForDirectoryOfClientAllSubDisableTruncated(cnpj + "/", 1);
            // The listing returns full keys for the nested files too. Ordinal sorting makes the
            // comparison independent of listing order and culture.
            Assert.Equal(new[] { "Notas/a.xml", "Pasta/deep/two.txt", "Pasta/one.txt" }.Select(k => "Cofre/" + cnpj + "/" + k), keys.OrderBy(k => k, StringComparer.Ordinal));
        }

        [Fact]
        public void DownloadsFileAndFolder()
        {
            var s3Files = NewS3Files();
            Upload(s3Files, "XML/nota.xml", "<nfe/>");
            Upload(s3Files, "Pasta/a.txt", "a");
            Upload(s3Files, "Pasta/b.txt", "b");

            var progress = new ProgressRecorder();
            int existed;
            var target = Path.Combine(work, "down", "nota.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // existed is 0 when the target file was not there before.
            Assert.True(s3Files.downloadXml(cnpj + "/XML/nota.xml", target, true, out existed, false, progress));
            Assert.Equal("<nfe/>", File.ReadAllText(target));
            Assert.Equal(0, existed);
            Assert.True(SpinWait.SpinUntil(() => progress.Downloads > 0, 5000));
            s3Files.downloadXml(cnpj + "/XML/nota.xml", target, false, out existed, false, null);
            // Downloading to the same target again reports existed as 1.
            Assert.Equal(1, existed);

            // Ends with a separator because file names are appended to it directly.
            var folder = Path.Combine(work, "folder") + Path.DirectorySeparatorChar;
            foreach (var key in s3Files.listingFilesForDirectoryOfClientAllSubDisableTruncated(cnpj + "/Pasta/", 1))
                Assert.True(s3Files.downloadFilesAndFolders(key, "", folder, null));
            Assert.Equal("a", File.ReadAllText(folder + "a.txt"));
            Assert.Equal("b", File.ReadAllText(folder + "b.txt"));

            // DownloadStream takes the full "Cofre/" key, while downloadXml above takes a
            // cnpj-relative one.
            using (var stream = s3Files.DownloadStream("Cofre/" + cnpj + "/XML/nota.xml", false))
                Assert.Equal("<nfe/>", new StreamReader(stream).ReadToEnd());

            // The client's own NF-e has its CNPJ in the file name, which the local name keeps.
            Upload(s3Files, "XML/NFe" + cnpj + "55001.xml", "<nfe/>");
            Assert.True(s3Files.downloadSingleFile(cnpj + "/XML/NFe" + cnpj + "55001.xml", folder, true, out existed, null));
            Assert.Equal("<nfe/>", File.ReadAllText(folder + "NFe" + cnpj + "55001.xml"));
        }

        [Fact]
        public void ReportsSizeAndDeletesFilesAndFolders()
        {
            var s3Files = NewS3Files();
            Upload(s3Files, "a.txt", "12345");
            Upload(s3Files, "Pasta/b.txt", "1234567");
            Upload(s3Files, "Pasta/Sub/c.txt", "123");
            // The three objects hold 5 + 7 + 3 = 15 bytes.
            Assert.Equal(15, s3Files.CountGBForClientFolder(cnpj));

            string message;
            Assert.True(s3Files.KeyExistsInS3(cnpj + "/a.txt", out message, true));
            // a.txt is removed by its full key and Pasta/ by its relative folder name. The count
            // of 0 afterwards shows that Pasta/Sub/c.txt went too.
            var result = s3Files.removeFiles(new List<KeyVersion> { new KeyVersion { Key = "Cofre/" + cnpj + "/a.txt" } }, new List<string> { "Pasta/" });

            // An empty result means no removal reported an error.
            Assert.Equal("", result);
            Assert.False(s3Files.KeyExistsInS3(cnpj + "/a.txt", out message, true));
            Assert.Equal(0, s3Files.CountGBForClientFolder(cnpj));
        }

        [Fact]
        public void DirectoryCreatesFolderAndListsIt()
        {
            var s3Directory = new S3Directory(credentials) { ClientFolderName = cnpj + "/" };
            Assert.True(s3Directory.createFolder("Novo"));
            // A second createFolder with the same name returns false.
            Assert.False(s3Directory.createFolder("Novo"));
            Upload(NewS3Files(), "Novo/x.txt", "x");

            // The root listing holds only the folder created here, since the client folder is new
            // for this test.
            Assert.Equal(new[] { "Novo" }, s3Directory.listingFoldersForDirectoryOfClient(""));
            var files = s3Directory.getDirectoryOfClient("Cofre/" + cnpj + "/Novo").GetFiles("*", SearchOption.TopDirectoryOnly);
            Assert.Equal(new[] { "x.txt" }, files.Select(f => f.Name));
        }

        [Fact]
        public void AccessIsLimitedToTheClientsOwnFolder()
        {
            var s3Files = NewS3Files();
            // Same length, differing only in the first two digits, so the client folder names
            // share a long common suffix.
            var other = NewS3Files("99" + cnpj.Substring(2));
            Upload(other, "segredo.txt", "s");

            Assert.True(s3Files.UserHaveAccessToFolder("Cofre/" + cnpj + "/a.txt"));
            // The "Cofre/XML/{cnpj}/" path is also inside this client's access.
            Assert.True(s3Files.UserHaveAccessToFolder("Cofre/XML/" + cnpj + "/a.xml"));
            Assert.False(s3Files.UserHaveAccessToFolder("Cofre/" + other.ClientFolderName + "segredo.txt"));
            // An upload into another client's folder is refused and returns false.
            Assert.False(s3Files.UploadFile(LocalFile("b.txt", "b"), "Cofre/" + other.ClientFolderName + "b.txt", null));
            bool truncated;
            // This client's helper lists nothing under the other folder, while the other client's
            // helper sees its one file.
            Assert.Empty(s3Files.listingFilesForDirectoryOfClientAllSub(other.ClientFolderName, 10, out truncated));
            Assert.Single(other.listingFilesForDirectoryOfClientAllSub(other.ClientFolderName, 10, out truncated));
        }

        [Fact]
        public void ExpiredCredentialsAreRenewedBeforeAnUpload()
        {
            var s3Files = NewS3Files();
            // The first credentials come back already expired.
            sts.Expiration = DateTime.Now.AddMinutes(-1);
            Upload(s3Files, "a.txt", "a");
            // Cleared so the renewed credentials stay valid for the later uploads.
            sts.Expiration = null;
            Upload(s3Files, "b.txt", "b");
            Upload(s3Files, "c.txt", "c");

            // a fetches once with false. b finds those credentials expired and renews with true. c
            // reuses the valid ones, so there is no third request.
            Assert.Equal(new[] { false, true }, sts.Requests);
        }
    }

    /// <summary>The upload's storage layout (AwsHelperUtility, used by Logic's Uploading) against the keys 004 builds to read the XMLs back.</summary>
    public class AwsHelperUtilityTests
    {
        [Fact]
        public void UploadPathsAreTheKeysTheDownloadReadsBack()
        {
            const string key = "35200311111111000111550010000012341000012345";
            var mongo = new MongoDBHelper.MongoDBV2();
            string fileName;

            // Backslash is the separator given here. It is swapped for "/" below before joining
            // the out file name.
            var path = AwsHelperUtility.MountingS3XmlPath(false, "11111111000111", "22222222000122", "2020", "3", "7", key, @"\", out fileName);
            // The third CNPJ goes only to the read side, so the keys can match only while
            // XmlS3Path leaves it out of an NFe key.
            Assert.Equal(mongo.XmlS3Path("11111111000111", "33333333000133", "22222222000122", 2020, 3, 7, key, XmlLib.EnumXmlType.NFe),
                path.Replace(@"\", "/") + "/" + fileName);

            path = AwsHelperUtility.MountingS3XmlPathEvent("11111111000111", "ID110111" + key + "01", @"\", out fileName);
            Assert.Equal(mongo.XmlS3PathSingleEvent("ID110111" + key + "01", "11111111000111"), path.Replace(@"\", "/") + "/" + fileName);
        }
    }
}
