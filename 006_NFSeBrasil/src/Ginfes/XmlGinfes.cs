/*
 * Holds the inputs for RequestMethodGinfes: Cnpj and InscricaoMunicipal, the fields ending in
 * Prest for Tomador queries, the period, and note numbers kept as strings.
 */
using System;

namespace NFSeBrasil.Ginfes
{
    public class XmlGinfes
    {

        public string Cnpj { get; set; }
        public string CnpjPrest { get; set; }
        
        public string InscricaoMunicipal { get; set; }
        public string InscricaoMunicipalPrest { get; set; }
 
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }

        public string NumNfseIni { get; set; }
        public string NumNfseFin { get; set; }
        
    }
}
