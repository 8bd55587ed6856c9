/*
 * Carries the request values read by RequestMethodAbrasfSeveral: consulting and provider CNPJ,
 * competence period, page number, municipal registration and note number.
 */
using System;

namespace NFSeBrasil.JoaoPessoa
{
    public class XmlAbrasfSeveral
    {
        public string Cnpj { get; set; }
        public string CnpjPrest { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public int Pagination { get; set; }
        public string InscMunicipal { get; set; }
        public string InscMunicipalPrest { get; set; }
        public string NumNfse { get; set; }

    }
}
