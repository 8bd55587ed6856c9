using System.Collections.Generic;
using System.Configuration;
using XmlLib.NFSe;

namespace NFSeBrasil.Helper.Util
{
    /// <summary>
    /// What the NFS-e download knows of each municipality: the layout of its web service, its
    /// address, and whether its consult needs the municipal registration.
    /// </summary>
    public static class MunicipiosHelper
    {
        /// <summary>
        /// Municipalities whose consult is made with the CNPJ alone (the João Pessoa layout sends no
        /// InscricaoMunicipal), so a certificate there may have no municipal registration.
        /// </summary>
        public static readonly Dictionary<string, EnumNFSeType> MunicipioInscMunicipalNotObrigatory = new Dictionary<string, EnumNFSeType>
        {
            { "João Pessoa", EnumNFSeType.JoaoPessoa },
        };

        /// <summary>
        /// Municipalities NfseProcess downloads from, with the layout of their web service, their
        /// IBGE code and the service's address. A municipality not listed here is skipped.
        /// </summary>
        public static readonly Dictionary<string, (EnumNFSeType Layout, int Id, string Url)> MunicipioLayout = new Dictionary<string, (EnumNFSeType, int, string)>
        {
            { "Rio de Janeiro", (EnumNFSeType.Abrasf, 3304557, "https://notacarioca.rio.gov.br/WSNacional/nfse.asmx") },
            { "Franca", (EnumNFSeType.Ginfes, 3516200, "https://producao.ginfes.com.br/ServiceGinfesImpl") },
        };

        /// <summary>
        /// The municipality's web-service address: the setting "NfseUrl.{municipality}" when there
        /// is one, else the address above.
        /// </summary>
        public static string UrlWebService(string municipioName)
        {
            return ConfigurationManager.AppSettings["NfseUrl." + municipioName] ?? MunicipioLayout[municipioName].Url;
        }
    }
}
