namespace XmlLib.NFSe
{
    /// <summary>
    /// A service provider whose NFS-e are consulted: CNPJ and municipal registration.
    /// </summary>
    public interface IProviderNfseBrasil
    {
        string Cnpj { get; }
        string InscMunicipal { get; }
    }
}
