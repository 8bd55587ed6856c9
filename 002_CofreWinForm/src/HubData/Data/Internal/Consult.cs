using System;
using System.Collections.Generic;
using HubData.Data.Enums;

namespace HubData.Data.Internal
{
    /// <summary>
    /// What the Hub consults for one document type of a certificate: on/off, whether a run is in
    /// progress, how many days back, and when it last ran (DtLastConsult) or started
    /// (DtProcessingAction).
    /// </summary>
    public abstract class Consult
    {
        public bool ActiveConsult { get; set; }
        public bool IsProcessing { get; set; }
        public int RetroactiveDays { get; set; }
        public bool DownloadXmlCancelled { get; set; }
        public DateTime? DtLastConsult { get; set; }
        public DateTime? DtProcessingAction { get; set; }
    }

    public class NfeConsult : Consult
    {
        public bool DeletedNfeTransfer { get; set; }
        public string LastNsu { get; set; }
    }

    public class CteConsult : Consult
    {
        public string LastNsu { get; set; }
    }

    public class NfceConsult : Consult
    {
        public string LastNsu { get; set; }
    }

    /// <summary>
    /// NFS-e consult: the municipality's login and service, and the providers of the certificate.
    /// </summary>
    public class NfseConsult : Consult
    {
        public string InscMunicipal { get; set; }
        public string MunincipioName { get; set; }
        public bool ServicePrestado { get; set; }
        public bool ServiceTomado { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public EnumNFSeWebService Provider { get; set; }
        public List<Provider> ListPrestador { get; set; }
    }

    public class Provider
    {
        public string Cnpj { get; set; }
        public string InscMunicipal { get; set; }
    }

    /// <summary>
    /// SAT consult: the fiscal-receipt equipment of the certificate.
    /// </summary>
    public class SatConsult : Consult
    {
        public List<EquipmentSat> ListEquipmentSat { get; set; }
    }

    public class EquipmentSat
    {
        public DateTime DtCreated { get; set; }
        public bool IsProcessing { get; set; }
        public string NumberSeries { get; set; }
        public string Situation { get; set; }
        public DateTime? DtLastCommunication { get; set; }
        public DateTime DtLastCommunicationUpdate { get; set; }
        public DateTime? DtLastVerification { get; set; }
    }
}
