using System;

namespace NFSeBrasil.Paulistana
{
    /// <summary>
    /// Classe que implementa a consulta de NFe pelo número da NFe e do RPS.
    /// </summary>
    public class DownloadByNumNfse
    {
        /// <summary>
        /// Also sent as the CNPJ of the sender.
        /// </summary>
        public string CNPJ { get; set; }
        public string InscricaoPrestador { get; set; }
        public string SerieRPS { get; set; }
        /// <summary>
        /// Both numbers are ints, so values are written without leading zeros.
        /// </summary>
        public int NumeroNFe { get; set; }
        public int NumeroRPS { get; set; }
    }

    /// <summary>
    /// classe que implementa a consulta a partir do CNPJ
    /// </summary>
    public class DownloadCnpj
    {
        /// <summary>
        /// Both values always go out inside CNPJ elements, even when a CPF is given.
        /// </summary>
        public string CpfCnpjRemetente { get; set; }
        public string CnpjContribuinte { get; set; }
    }

    /// <summary>
    /// classe que implementa a consulta de informações de lote
    /// </summary>
    public class DownloadInfoLoteRPS
    {
        public string CNPJ { get; set; }
        public string InscricaoPrestador { get; set; }
    }

    /// <summary>
    /// Classe que implementa a consulta lote rps
    /// </summary>
    public class DownloadLoteRPS
    {
        public string CpfCnpjRemetente { get; set; }
        public string NumeroLote { get; set; }
    }

    /// <summary>
    /// Classe que implementa a consulta de NFe po periodo
    /// </summary>
    public class DownloadPeriod
    {
        /// <summary>
        /// Used both as the sender and as the queried CNPJ.
        /// </summary>
        public string CpfCnpj { get; set; }
        public string Inscricao { get; set; }
        public DateTime DtInicio { get; set; }
        public DateTime DtFim { get; set; }
        /// <summary>
        /// An unset NumeroPagina is written as 0.
        /// </summary>
        public int NumeroPagina { get; set; }
    }
}
