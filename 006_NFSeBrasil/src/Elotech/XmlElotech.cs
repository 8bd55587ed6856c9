/*
 * Holds the inputs read by RequestMethodElotech: identification, password, period and page for the
 * period query, and NumNfse for the single-note SOAP request.
 */
using System;

namespace NFSeBrasil.Elotech
{
    public class XmlElotech
    {

        public string CpfCnpj { get; set; }
        public string CpfCnpjPrest { get; set; }
        
        public string Inscricao { get; set; }
        public string InscricaoPrest { get; set; }

        public string Password { get; set; }

        public DateTime DtInicio { get; set; }
        public DateTime DtFim { get; set; }
        public int NumeroPagina { get; set; }

        public int NumNfse { get; set; }
    }
}
