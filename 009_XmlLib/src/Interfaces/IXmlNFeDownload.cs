using System;
using XmlLib.Fazenda;

namespace XmlLib.Interfaces
{
    /// <summary>
    /// A downloaded document as the download centre keeps it: key, parties, number, value and
    /// the certificate it came with. XmlNfe fills it from the XML.
    /// </summary>
    public interface IXmlNFeDownload
    {
        string XmlKey { get; set; }
        string XmlKeyRef { get; set; }
        string CertCnpj { get; set; }
        DateTime DateEmissaoNFe { get; set; }
        string NumNFe { get; set; }
        string SerieNFe { get; set; }
        string ValorNFe { get; set; }
        string RzEmit { get; set; }
        string RzDest { get; set; }
        string CNPJEmit { get; set; }
        string CNPJDest { get; set; }
        string CNPJCPFTrans { get; set; }
        string IEemit { get; set; }
        string IEdest { get; set; }
        string UFemit { get; set; }
        string UFdest { get; set; }
        string CNPJRem { get; set; }
        string RzRem { get; set; }
        string CNPJTom { get; set; }
        string CNPJPre { get; set; }
        string RzPre { get; set; }
        string InscMunicipal { get; set; }
        string CodVerify { get; set; }

        TCodUfIBGE GetUf(string cnpj);
    }
}
