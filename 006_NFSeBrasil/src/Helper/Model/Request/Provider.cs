using XmlLib.NFSe;

namespace NFSeBrasil.Helper.Model.Request
{
    /// <summary>
    /// A service provider of the certificate's company: the notes it issued to the company are
    /// asked for in the received-services consult.
    /// </summary>
    public class Provider : IProviderNfseBrasil
    {
        public string Cnpj { get; set; }
        public string InscMunicipal { get; set; }
    }
}
