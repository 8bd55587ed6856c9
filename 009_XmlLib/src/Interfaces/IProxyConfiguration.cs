using System.Net;

namespace XmlLib.Interfaces
{
    /// <summary>
    /// The proxy the application configured for outgoing web service calls.
    /// </summary>
    public interface IProxyConfiguration
    {
        IWebProxy CofreWebProxy { get; set; }
    }
}
