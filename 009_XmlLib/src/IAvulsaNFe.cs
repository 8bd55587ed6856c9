using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace XmlLib
{
    /// <summary>
    /// Gives the certificate registered for one of the CNPJs, with the CNPJ it was found for.
    /// </summary>
    public interface IAvulsaNFe
    {
        X509Certificate2 GetCertificateOfAvulsaNFe(List<string> cnpjs, out string certCNPJAvulsa);
    }
}
