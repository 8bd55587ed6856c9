/*
 * Declares lookups and creation of NFSe service invoices by number and verification code, by bill
 * or by id, plus the e-mail text for a bill's invoice. Also declares the choice enums that
 * XmlSerializer uses to record which element a choice member holds in ABRASF NFSe and
 * XML-signature documents.
 */
using System;
using Logic.Setting;
using Logic.Data;
using Logic.Users;
using XmlLib;
using Logic.Vindi;

namespace Logic.Payment.NFSe
{
    public interface INFSeService
    {
        string GetNFSeLink(string numNFSe, string verificationCode);
        /// <summary>
        /// Adds a flag to the two-argument overload, named for asking for the XML download link.
        /// </summary>
        string GetNFSeLink(string numNFSe, string verificationCode, bool downloadXmlLink);
        Data.NFSe GetNFSe(string numNFSe, string verificationCode);
        /// <summary>
        /// GetNFSe has two overloads that differ only in whether the invoice number is a string or
        /// an int.
        /// </summary>
        Data.NFSe GetNFSe(int numNFSe, string verificationCode);
        Data.NFSe GetNFSeByBillId(int billId);
        /// <summary>
        /// Besides the bool result, the caller gets a status message and the NFSe record through
        /// out parameters, so both outs must be declared at the call site.
        /// </summary>
        bool CreateNFSe(Data.Billing bill, out string status, out Data.NFSe nfse);
        Data.NFSe GetNFSeById(int nfseId);
        string GetNFSeEmailText(int billId);
    }

    /// <summary>
    /// IncludeInSchema = false keeps these enums out of any generated schema, so they only tell
    /// XmlSerializer which element name a choice member carries. This one tells CNPJ from CPF.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false, Namespace = "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd")]
    public enum ItemChoiceType
    {
        Cnpj,

        Cpf,
    }


    [Serializable()]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false, Namespace = "http://www.abrasf.org.br/ABRASF/arquivos/nfse.xsd")]
    public enum ItemsChoiceType3
    {
        DataRecebimento,

        ListaMensagemRetorno,

        NumeroLote,

        Protocolo,
    }


    [Serializable()]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false, Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public enum ItemsChoiceType2
    {
        /// <summary>
        /// XmlEnum("##any:") maps Item to the xs:any wildcard, so any element outside the listed
        /// names is tagged as Item.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("##any:")]
        Item,

        KeyName,

        KeyValue,

        MgmtData,

        PGPData,

        RetrievalMethod,

        SPKIData,

        X509Data,
    }


    [Serializable()]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false, Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public enum ItemsChoiceType1
    {
        [System.Xml.Serialization.XmlEnum("##any:")]
        Item,

        PGPKeyID,

        PGPKeyPacket,
    }


    [Serializable()]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false, Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public enum ItemsChoiceType
    {
        [System.Xml.Serialization.XmlEnum("##any:")]
        Item,

        X509CRL,

        X509Certificate,

        X509IssuerSerial,

        X509SKI,

        X509SubjectName,
    }
}
