using System;
using System.IO;
using System.Web;

namespace LogicHost
{
    /// <summary>
    /// The web server's side of a request whose response body goes to a file: what the back office's pages hand to
    /// the services that write to HttpContext.Response (HTTP/1.0, so the body is written as is).
    /// </summary>
    public class ResponseFile : HttpWorkerRequest
    {
        private readonly FileStream body;

        public ResponseFile(string path)
        {
            body = File.Create(path);
            Context = new HttpContext(this);
        }

        public HttpContext Context { get; }

        /// <summary>Sends what the response still holds and closes the file.</summary>
        public void Close()
        {
            Context.Response.Flush();
            body.Close();
        }

        public override void SendResponseFromMemory(byte[] data, int length) => body.Write(data, 0, length);
        public override string GetUriPath() => "/";
        public override string GetQueryString() => string.Empty;
        public override string GetRawUrl() => "/";
        public override string GetHttpVerbName() => "GET";
        public override string GetHttpVersion() => "HTTP/1.0";
        public override string GetRemoteAddress() => "127.0.0.1";
        public override int GetRemotePort() => 0;
        public override string GetLocalAddress() => "127.0.0.1";
        public override int GetLocalPort() => 80;
        public override void SendStatus(int statusCode, string statusDescription) { }
        public override void SendKnownResponseHeader(int index, string value) { }
        public override void SendUnknownResponseHeader(string name, string value) { }
        public override void SendResponseFromFile(string filename, long offset, long length) { }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { }
    }
}
