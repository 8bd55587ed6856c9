using System;

namespace XmlLib
{
    /// <summary>
    /// Metadata of one fiscal document as stored in MongoDB and shown in the lists. NFe, NFCe,
    /// CTe, CFe, NFSe, events and inutilizations all carry the same set; members a kind does not
    /// have stay empty.
    /// </summary>
    public interface IXmlMongoDB
    {
        string InfNFeID { get; set; }
        string InfCTeID { get; set; }
        string InfCFeID { get; set; }
        string InfEventID { get; set; }
        string ClientCnpj { get; set; }
        string CnpjEmit { get; set; }
        string CnpjDest { get; set; }
        string CnpjRem { get; set; }
        string CnpjTom { get; set; }
        string CompanyNameEmit { get; set; }
        string CompanyNameDest { get; set; }
        string FantasyNameEmit { get; set; }
        string FantasyNameDest { get; set; }
        string XmlKey { get; set; }
        string CodVerify { get; set; }
        string SerieSat { get; set; }
        string Xml { get; set; }
        string NFIni { get; set; }
        string NFFin { get; set; }
        string Protocolo { get; set; }
        string Motivo { get; set; }
        string Status { get; set; }
        string StatusMotif { get; set; }
        string TypeEvent { get; set; }
        string ObsSolvobex { get; set; }
        string UserAlter { get; set; }
        string StatusSolvobex { get; set; }
        int YearEmission { get; set; }
        int MonthEmission { get; set; }
        int DayEmission { get; set; }
        int NumNFe { get; set; }
        int NumCFe { get; set; }
        int CStatus { get; set; }
        int UF { get; set; }
        DateTime EmissionDate { get; set; }
        DateTime UploadDate { get; set; }
        double Value { get; set; }
        string[] Events { get; set; }
        string[] Tags { get; set; }
        EnumXmlType XmlType { get; set; }
        Fazenda.Manifestation.EnumTypeOfManifestation EventType { get; set; }
    }
}
