/*
 * Holds the inputs for RequestMethodPronim: own and provider CPF/CNPJ and registration, the
 * emission period, and a page number.
 */
using System;

namespace NFSeBrasil.Pronim
{
    public class XmlPronim
    {
        public string CpfCnpj { get; set; }
        public string CpfCnpjPrest { get; set; }

        public string Inscricao { get; set; }
        public string InscricaoPrest { get; set; }

        public DateTime DtInicio { get; set; }
        public DateTime DtFim { get; set; }
        public int NumeroPagina { get; set; }
    }
}
