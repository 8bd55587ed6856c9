/*
 * Holds the inputs for RequestMethodPortalFacil: own CNPJ and registration, provider CNPJ and
 * registration, a note number range also used as the RPS number, page and period.
 */
using System;

namespace NFSeBrasil.PortalFacil
{
    public class XmlPortalFacil
    {
        public string CNPJ { get; set; }
        public string Inscricao { get; set; }
        public string IdMunicipio { get; set; }
        public string CNPJPrest { get; set; }
        public string InscricaoPrestador { get; set; }
        public string NumNfseIni { get; set; }
        public string NumNfseFin { get; set; }
        public int NumeroPagina { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
