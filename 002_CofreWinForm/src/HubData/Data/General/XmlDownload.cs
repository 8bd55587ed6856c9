using System;
using HubData.Data.Enums;

namespace HubData.Data.General
{
    /// <summary>
    /// One XML of the Hub lists: a key waiting in the download queue (DtOfAdd, DownloadType) or an
    /// XML already downloaded to the cloud (DtOfDownload, Info). Dates are UTC.
    /// </summary>
    public class XmlDownload
    {
        public string XmlKey { get; set; }
        public EnumXmlType XmlType { get; set; }
        public EnumDownloadType DownloadType { get; set; }
        public DateTime DtOfAdd { get; set; }
        public DateTime DtOfDownload { get; set; }
        public Info Info { get; set; }
    }

    /// <summary>
    /// What the grid shows of a downloaded XML.
    /// </summary>
    public class Info
    {
        public int NumNFe { get; set; }
        public string RzEmit { get; set; }
        public string CnpjEmit { get; set; }
        public string RzDest { get; set; }
        public string CnpjDest { get; set; }
        public double ValorNFe { get; set; }
        public DateTime DtEmissionNFe { get; set; }
    }
}
