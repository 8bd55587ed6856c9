using System.Net;
using XmlLib.Interfaces;

namespace XmlLib
{
    /// <summary>
    /// Connection settings of the SEFAZ and company web service clients: the application hands in
    /// its proxy configuration before calling them.
    /// </summary>
    public class FazendaNFeService
    {
        public static IProxyConfiguration ProxyConfiguration { get; set; }

        public static IWebProxy MyProxy
        {
            get { return ProxyConfiguration?.CofreWebProxy; }
        }

        public static bool UseDefaulCredentials { get; set; }
    }
}
