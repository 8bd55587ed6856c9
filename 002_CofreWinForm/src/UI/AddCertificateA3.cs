using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CofreWinForm.UI
{
    /// <summary>
    /// The A3 certificates the user can choose: those of the user's certificate store (where a
    /// token's certificates appear while it is plugged in).
    /// </summary>
    public class AddCertificateA3
    {
        /// <summary>
        /// The store's certificates that hold a private key and are still valid, by thumbprint.
        /// </summary>
        public static Dictionary<string, X509Certificate2> GettingCertificates()
        {
            var certificates = new Dictionary<string, X509Certificate2>();
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                foreach (var certificate in store.Certificates)
                {
                    if (certificate.HasPrivateKey && certificate.NotAfter > DateTime.Now)
                    {
                        certificates[certificate.Thumbprint] = certificate;
                    }
                }
            }
            finally
            {
                store.Close();
            }

            return certificates;
        }
    }
}
