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
        /// Municipalities NfseProcess downloads from, with the layout of their web service and its
        /// address. A municipality not listed here is skipped.
        /// </summary>
        public static readonly Dictionary<string, (EnumNFSeType Layout, string Url)> MunicipioLayout = new Dictionary<string, (EnumNFSeType, string)>
        {
            { "Rio de Janeiro", (EnumNFSeType.Abrasf, "https://notacarioca.rio.gov.br/WSNacional/nfse.asmx") },
            { "Franca", (EnumNFSeType.Ginfes, "https://producao.ginfes.com.br/ServiceGinfesImpl") },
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
