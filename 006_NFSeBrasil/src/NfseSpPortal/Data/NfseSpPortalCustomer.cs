using System;
using System.Collections.Generic;
using NFSeBrasil.NfseSpPortal.Data.Enum;

namespace NFSeBrasil.NfseSpPortal.Data
{
    /// <summary>
    /// A company the procurator represents on the portal, with what the monthly job exports for it
    /// (stored by the program with BinaryFormatter, hence Serializable).
    /// </summary>
    [Serializable]
    public class NfseSpPortalCustomer
    {
        public bool Selected { get; set; }
        public string Name { get; set; }
        public string InscMunicipal { get; set; }
        public DateTime? DateLastProcessing { get; set; }

        /// <summary>
        /// Month and year the next export is for.
        /// </summary>
        public int Month { get; set; }
        public int Year { get; set; }

        public bool IssCollectedInvoices { get; set; }
        public bool IssPendingInvoice { get; set; }
        public bool CanceledInvoices { get; set; }

        /// <summary>
        /// NFS-e exports: issued, received and brokered notes, in FileSerie and FileVersionNfs.
        /// </summary>
        public bool NfseIssued { get; set; }
        public bool NfseReceived { get; set; }
        public bool NfseBrokered { get; set; }
        public SerieFilesNfsSp FileSerie { get; set; }
        public TypeVersionFilesNfsSp FileVersionNfs { get; set; }

        /// <summary>
        /// Formats every export is made in.
        /// </summary>
        public List<TypeFilesNfsSp> ListFileType { get; set; }

        /// <summary>
        /// NFTS exports: services taken and brokered, in FileVersionNfts.
        /// </summary>
        public bool Nftstaken { get; set; }
        public bool Nftsbrokered { get; set; }
        public TypeVersionFilesNfsSp FileVersionNfts { get; set; }

        /// <summary>
        /// ISS guides whose PDF the monthly job downloads.
        /// </summary>
        public bool GuidePending { get; set; }
        public bool GuidePaid { get; set; }
        public bool GuideCanceled { get; set; }
    }
}
