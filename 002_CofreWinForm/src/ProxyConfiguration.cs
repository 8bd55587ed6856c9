/*
 * Builds the web proxy used for outgoing requests from the user's proxy preferences and caches it
 * in a static field shared by all instances. The CofreWebProxy getter calls GetProxyOfCofre on
 * first use and also records whether default credentials apply.
 */
using static CofreWinForm.Data.info;
using System;
using System.Net;

namespace CofreWinForm
{
    public class ProxyConfiguration : XmlLib.Interfaces.IProxyConfiguration
    {
        public static bool UseDefaultCredentials { get; set; }

        private static IWebProxy cofreWebProxy;
        public IWebProxy CofreWebProxy
        {
            get
            {
                // When the preference chooses no proxy, the result stays null, so every read
                // recomputes it.
                if (cofreWebProxy is null)
                {
                    var proxy = GetProxyOfCofre(out var userDefaultCredentials);
                    cofreWebProxy = proxy;
                    UseDefaultCredentials = userDefaultCredentials;
                }
                return cofreWebProxy;
            }
            set { cofreWebProxy = value; }
        }

        private static IWebProxy GetProxyOfCofre(out bool useDefaultCredentials)
        {
            useDefaultCredentials = true;
            IWebProxy proxy = WebRequest.GetSystemWebProxy();

            // Option 0 means no proxy and option 1 means the system proxy. Option 2 means a manual
            // address. Any other value keeps the system proxy.
            switch (MyPrefer.ProxyOption)
            {
                case 0:
                    proxy = null;
                    break;
                case 1:
                    break;
                case 2:
                    if (!string.IsNullOrEmpty(MyPrefer.ProxyAdress))
                    {
                        Int32.TryParse(MyPrefer.ProxyPort, out var intPort);
                        if (!string.IsNullOrEmpty(MyPrefer.ProxyPort))
                            proxy = new WebProxy(new Uri(MyPrefer.ProxyAdress + ":" + intPort), true);
                        else
                            proxy = new WebProxy(new Uri(MyPrefer.ProxyAdress), true);
                        // Explicit credentials are set only when both user and password are
                        // present, and default credentials are then turned off.
                        if (!string.IsNullOrEmpty(MyPrefer.ProxyUser) && !string.IsNullOrEmpty(MyPrefer.ProxyPassword))
                        {
                            proxy.Credentials = new NetworkCredential(MyPrefer.ProxyUser, MyPrefer.ProxyPassword);
                            useDefaultCredentials = false;
                        }
                    }
                    break;
            }

            return proxy;
        }
    }
}
