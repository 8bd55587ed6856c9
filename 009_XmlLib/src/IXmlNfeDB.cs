namespace XmlLib
{
    /// <summary>
    /// A document row of the SimpleDB era, named by its client domain.
    /// </summary>
    public interface IXmlNfeDB
    {
        string ClientCNPJ { get; }
    }
}
