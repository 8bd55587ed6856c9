/*
 * Plain data holder for a query by city code, start and end dates, sender CPF/CNPJ and provider
 * municipal registration.
 */
using System;

namespace NFSeBrasil.IssDigital
{
    #region xml issdigital

    public class XmlIssDigital
    {
        public string CodCidade { get; set; }
        public DateTime dtInicio { get; set; }
        public DateTime dtFim { get; set; }
        public string CPFCNPJRemetente { get; set; }
        public string InscricaoMunicipalPrestador { get; set; }

    }
    #endregion
}
