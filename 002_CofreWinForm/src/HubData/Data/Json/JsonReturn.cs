using System.Collections.Generic;
using HubData.Data.General;

namespace HubData.Data.Json
{
    /// <summary>
    /// Answer of the Hub API: Success and Message for every call; Total counts all items of a list
    /// call, of which the list holds one page.
    /// </summary>
    public class JsonReturn
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int Total { get; set; }
        public List<XmlDownload> ListXmlDownload { get; set; }
        public List<Certificates> ListCertificates { get; set; }
    }
}
