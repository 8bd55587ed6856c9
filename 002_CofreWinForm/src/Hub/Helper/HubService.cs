/*
 * Builds a hub certificate record from a local Certificate and its download-center settings, then
 * sends it to the hub through HubApi.UpInsertCertificate. AddCertificateHub fills the general
 * fields and the config block. It then attaches one consult section for each document type the
 * CNPJ is set up for: NFe, CTe, NFCe and NFSe come from one setting, and SAT is read from a
 * separate ".sat" key. Each Return* helper seeds a section that is active and not processing, with
 * a retroactive window and the last date and NSU known locally. GetListHubCertificates caches the
 * hub's CNPJ list, and VerifyCnpjHubCertificates searches that cache, so the list must be loaded
 * before checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HubData.Data;
using HubData.Data.Enums;
using HubData.Data.Internal;
using HubData.Data.Json;
using Encryption = Utilities.Encrypt.Encryption;
using XmlLib.Fazenda;
using EnumXmlType = XmlLib.EnumXmlType;
using CofreWinForm.DownloadCenter;
using CofreWinForm.DownloadCenter.Helper.NFSe_Services;
using CofreWinForm.DownloadCenter.Helper.Sat_Services;
using CofreWinForm.Hub.Data;
using CofreWinForm.Util;

namespace CofreWinForm.Hub.Helper;

public static class HubService
{
    #region Certificates

    /// <summary>
    /// Assembles the full record and posts it with the "add" action, returning the hub's JsonReturn
    /// as is; sections for types the CNPJ is not configured for stay unset.
    /// </summary>
    public static JsonReturn AddCertificateHub(Certificate certificate)
    {
        // The document-type setting is read once here and then tested by each Utility.Consult*
        // call below.
        var enumArray = ConfigDownCenter.GettingCertificateDocumentTypesToList(certificate.CNPJ);

        // The certificate file bytes are encrypted before they go into the record, as the password
        // is inside ReturnCertificateConfig.
        var cert = new HubData.Data.General.Certificates
        {
            CnpjOrCpf = certificate.CNPJ,
            Name = certificate.CertName,
            SendMail = ConfigDownCenter.GettingCertificateEmail(certificate.CNPJ),
            DtExpiration = certificate.ExpirationDate,
            FileBytes = Encryption.EncryptByte(certificate.BinaryText),
            Active = true,
            Deleted = false,
            Config = ReturnCertificateConfig(certificate)
        };

        // NFE
        if (Utility.ConsultNfe(enumArray))
            cert.Nfe = ReturnNfeConsult(certificate);

        // CTE
        if (Utility.ConsultCte(enumArray))
            cert.Cte = ReturnCteConsult(certificate);

        // NFCE
        if (Utility.ConsultNfce(enumArray))
            cert.Nfce = ReturnNfceConsult(certificate);

        // NfseConsult
        if (Utility.ConsultNfse(enumArray))
            cert.Nfse = ReturnNfseConsult(certificate);
        
        // Sat
        if (ConfigDownCenter.GettingCertificateDocumentTypesToList($"{certificate.CNPJ}.sat") == EnumDocumentTypesToList.Sat)
            cert.Sat = ReturnSatConsult(certificate);
        
        return HubApi.UpInsertCertificate(cert, "add");
    }

    /// <summary>
    /// The check is an exact string match against the list cached by the last
    /// GetListHubCertificates call, so a CNPJ added on the hub afterwards is not seen until the
    /// cache is refreshed.
    /// </summary>
    public static bool VerifyCnpjHubCertificates(string cnpj)
    {
        return HubDataConfig.ListCnpjCertificateHub.Contains(cnpj);
    }

    public static void GetListHubCertificates()
    {
        // Replaces the whole cached list with the hub's answer; it does not merge with the
        // previous contents.
        HubDataConfig.ListCnpjCertificateHub = HubApi.GetListCnpjCertificate(0);
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Builds the config block; TypeCertificate is always NotDefined here, and the UF comes from
    /// the per-CNPJ setting through GetUf.
    /// </summary>
    private static CertificateGeneralConfig ReturnCertificateConfig(Certificate certificate)
    {
        return new CertificateGeneralConfig
        {
            // Certificado Save Cript Password
            Password = Encryption.Encrypt(certificate.Password),

            // Certificado Is Procuration
            IsProcuration = certificate?.IsProcuration,

            // Certificado Is Rio Grande Sul Integration
            IsRsCont = ConfigDownCenter.GettingCnpjIntegrationContabilSefazRs(certificate.CNPJ),

            // Certificado Type
            TypeCertificate = EnumTypeCertificate.NotDefined,

            // Certificado UF
            Uf = GetUf(certificate.CNPJ),

            // Certificado cnpj
            CnpjOrCpfCustomer = certificate.CNPJ
        };
    }

    /// <summary>
    /// NFe uses a fixed 90-day window. It is the only section that carries the
    /// delete-after-transfer flag, and it takes its last-consult date from LastDownloadNFe, while
    /// CTe and NFCe use LastVerification.
    /// </summary>
    private static NfeConsult ReturnNfeConsult(Certificate certificate)
    {
        return new NfeConsult
        {
            // INDEXADOR ON/OF
            ActiveConsult = true,

            // IS PROCESSING
            IsProcessing = false,

            // QUANTOS DIAS PARA TRAZER NA CONSULTA
            RetroactiveDays = 90,

            // EXCLUIR APOS TRANSFERIR
            DeletedNfeTransfer = certificate.ExcludeFromSameCNPJBase,

            // BAIXAR XMLS CANCELADOS
            DownloadXmlCancelled = ConfigDownCenter.MakeDownloadOfCancelledNFe,

            // ULTIMA VEZ QUE EXECULTOU A CONSULTA
            DtLastConsult = certificate.LastDownloadNFe,

            // ULTIMA VEZ QUE CONSULTOU
            DtProcessingAction = default,

            // ULTIMO NSU QUE FOI CONSULTADO
            LastNsu = CertificateConsultTask.SelectCertLastNsu(certificate, EnumXmlType.NFe, false)
        };
    }

    /// <summary>
    /// Same shape as the NFe section but without the delete flag; DownloadXmlCancelled also reads
    /// the NFe cancelled-download setting.
    /// </summary>
    private static CteConsult ReturnCteConsult(Certificate certificate)
    {
        return new CteConsult
        {
            // INDEXADOR ON/OF
            ActiveConsult = true,

            // IS PROCESSING
            IsProcessing = false,

            // QUANTOS DIAS PARA TRAZER NA CONSULTA
            RetroactiveDays = 90,


            // BAIXAR XMLS CANCELADOS
            DownloadXmlCancelled = ConfigDownCenter.MakeDownloadOfCancelledNFe,

            // ULTIMA VEZ QUE EXECULTOU A CONSULTA
            DtLastConsult = certificate.LastVerification,

            // ULTIMA VEZ QUE CONSULTOU
            DtProcessingAction = default,

            // ULTIMO NSU QUE FOI CONSULTADO
            LastNsu = CertificateConsultTask.SelectCertLastNsu(certificate, EnumXmlType.CTe, false)
        };
    }

    /// <summary>
    /// NFCe section: 90-day window, last date from LastVerification and the NFCe NSU from
    /// SelectCertLastNsu.
    /// </summary>
    private static NfceConsult ReturnNfceConsult(Certificate certificate)
    {
        return new NfceConsult
        {
            // INDEXADOR ON/OF
            ActiveConsult = true,

            // IS PROCESSING
            IsProcessing = false,

            // QUANTOS DIAS PARA TRAZER NA CONSULTA
            RetroactiveDays = 90,

            // BAIXAR XMLS CANCELADOS
            DownloadXmlCancelled = ConfigDownCenter.MakeDownloadOfCancelledNFe,

            // ULTIMA VEZ QUE EXECULTOU A CONSULTA
            DtLastConsult = certificate.LastVerification,

            // ULTIMA VEZ QUE CONSULTOU
            DtProcessingAction = default,

            // ULTIMO NSU QUE FOI CONSULTADO
            LastNsu = CertificateConsultTask.SelectCertLastNsu(certificate, EnumXmlType.NFCe, false)
        };
    }

    /// <summary>
    /// NFSe uses a shorter 30-day window and adds the municipal login data and enabled service
    /// sides read per CNPJ from NfseHelper. Provider is parsed from the numeric MunincipioId text,
    /// so an id of 12 maps to the enum member whose value is 12.
    /// </summary>
    private static NfseConsult ReturnNfseConsult(Certificate certificate)
    {
        // RETURN
        var nfseConsult = new NfseConsult
        {
            // INDEXADOR ON/OF
            ActiveConsult = true,

            // IS PROCESSING
            IsProcessing = false,

            // QUANTOS DIAS PARA TRAZER NA CONSULTA
            RetroactiveDays = 30,

            // BAIXAR XMLS CANCELADOS
            DownloadXmlCancelled = ConfigDownCenter.MakeDownloadOfCancelledNFe,

            // ULTIMA VEZ QUE EXECULTOU A CONSULTA
            DtLastConsult = certificate.LastVerificationNfse,

            // ULTIMA VEZ QUE CONSULTOU
            DtProcessingAction = default,

            // DADOS QUE PEGA PELO SITE DO MUNICIPIO
            InscMunicipal = certificate.InscMuninincipal,
            MunincipioName = certificate.MunincipioName,
            ServicePrestado = NfseHelper.GetEnableNfseServicePrestado(certificate.CNPJ),
            ServiceTomado = NfseHelper.GetEnableNfseServiceTomado(certificate.CNPJ),
            UserName = NfseHelper.GettingMunicipioPhraseOrLogin(certificate.CNPJ),
            UserPassword = NfseHelper.GettingMunicipioPassword(certificate.CNPJ),
            Provider = (EnumNFSeWebService)Enum.Parse(typeof(EnumNFSeWebService),
                certificate.MunincipioId.ToString())
        };

        // List Prestador
        var prest = new NfsePrestador(certificate.CNPJ);
        // Rows are read by column position: column 0 is taken as the provider CNPJ and column 1 as
        // its municipal registration.
        var listPrest = prest.ListingAllPrestByCnpjCert();
        // The list is always created, so the section carries an empty list rather than null when
        // no rows come back.
        nfseConsult.ListPrestador = new List<Provider>();

        if (listPrest.Rows.Count > 0)
            for (var i = 0; i < listPrest.Rows.Count; i++)
            {
                var provider = new Provider
                {
                    Cnpj = listPrest.Rows[i][0].ToString(),
                    InscMunicipal = listPrest.Rows[i][1].ToString()
                };

                nfseConsult.ListPrestador.Add(provider);
            }

        return nfseConsult;
    }

    private static SatConsult ReturnSatConsult(Certificate certificate)
    {
        // DaysToGetSat holds text such as "15 dias". The suffix is stripped and the number parsed,
        // then subtracting a date that many days back gives 15.0, which is cast to 15. Text that
        // is not a number after stripping makes Convert.ToInt32 throw.
        var days = (DateTime.Now - DateTime.Now.AddDays(-Convert.ToInt32(ConfigDownCenter.DaysToGetSat.Replace(" dias", "")))).TotalDays;
        
        // RETURN
        var satConsult = new SatConsult
        {
            // INDEXADOR ON/OF
            ActiveConsult = true,

            // IS PROCESSING
            IsProcessing = false,

            // QUANTOS DIAS PARA TRAZER NA CONSULTA
            RetroactiveDays = (int)days,

            // BAIXAR XMLS CANCELADOS AUTORIZADOS
            DownloadXmlCancelled = ConfigDownCenter.MakeDownloadOfCancelledNFe,

            // ULTIMA VEZ QUE EXECULTOU A CONSULTA
            DtLastConsult = certificate.LastVerificationSat
        };

        // Obter equipments
        var equipments = DownloadData.ListingEquipamentsSat(certificate.CNPJ);
        // As with NFSe, the equipment list is created before any early return, so callers get an
        // empty list rather than null.
        satConsult.ListEquipmentSat = new List<EquipmentSat>();

        // No equipment for this CNPJ means the section is sent with an empty list.
        if (!equipments.Any())
            return satConsult;

        // Only equipment whose CertCnpj equals this certificate's CNPJ is copied, even though the
        // listing was already requested for that CNPJ.
        foreach (var equipmentSat in equipments.Where(equipmentSat =>
                     equipmentSat.CertCnpj == certificate.CNPJ))
        {
            // Each hub entry gets DtCreated set to the current time, while the series, situation
            // and communication dates are copied from the local record.
            var sat = new EquipmentSat
            {
                DtCreated = DateTime.Now,
                IsProcessing = false,
                NumberSeries = equipmentSat.NumberSeries,
                Situation = equipmentSat.Situation,
                DtLastCommunication = equipmentSat.DtLastCommunication,
                DtLastCommunicationUpdate = equipmentSat.DtLastCommunicationUpdate,
                DtLastVerification = equipmentSat.DtLastVerification
            };

            satConsult.ListEquipmentSat.Add(sat);
        }

        return satConsult;
    }

    /// <summary>
    /// Reads the "{cnpj}.UF" setting, falling back to "43" when absent, and parses "Item" plus that
    /// code into TCodUfIBGE; a stored code of 35 becomes "Item35". A code with no matching member
    /// makes Enum.Parse throw.
    /// </summary>
    private static TCodUfIBGE GetUf(string cnpj)
    {
        var value = string.Empty;
        var cUf = ConfigDownCenter.GettingValue($"{cnpj}.UF", ref value, "43"); // default: 43
        return (TCodUfIBGE)Enum.Parse(typeof(TCodUfIBGE), $"Item{cUf}");
    }

    #endregion
}
