using System;

namespace NFSeBrasil.IssNet
{
    /// <summary>
    /// Parameters for the ISSNet queries. CNPJPrestador and InscricaoPrestador are read only by the
    /// received-invoice query.
    /// </summary>
    public class XmlAbrasfIssNet
    {
        public string CNPJ { get; set; }
        public string CNPJPrestador { get; set; }
        public string Inscricao { get; set; }
        public string InscricaoPrestador { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
