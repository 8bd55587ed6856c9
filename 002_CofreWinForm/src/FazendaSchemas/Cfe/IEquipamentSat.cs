using System;

namespace FazendaSchemas.Cfe
{
    /// <summary>
    /// One SAT equipment of a CNPJ as the CF-e portal lists it, with the dates of its last
    /// communication with the portal and of its last consult by the download centre.
    /// </summary>
    public interface IEquipamentSat
    {
        string CertCnpj { get; set; }
        string NumberSeries { get; set; }
        string Situation { get; set; }
        DateTime? DtLastCommunication { get; set; }
        DateTime DtLastCommunicationUpdate { get; set; }
        DateTime? DtLastVerification { get; set; }
        bool IsProcessing { get; set; }
        DateTime DtCreated { get; set; }
    }
}
