/*
 * Holds the inputs for the ABRASF v2 builders: CpfCnpj and Inscricao for the querying party, the
 * fields ending in Prest for the Prestador, the period and page, the credentials, and a note
 * number range kept as strings.
 */
using System;

namespace NFSeBrasil.Abrasfv2
{
    public class XmlAbrasfV2
    {
        
        public string CpfCnpj { get; set; }
        public string CpfCnpjPrest { get; set; }
        
        public string Inscricao { get; set; }
        public string InscricaoPrest { get; set; }
 
        public DateTime DtInicio { get; set; }
        public DateTime DtFim { get; set; }
        public int NumeroPagina { get; set; }

        public string Password { get; set; }
        public string PhraseSecret { get; set; }

        public string NumNfseIni { get; set; }
        public string NumNfseFin { get; set; }
    }
}
