namespace XmlLib.Interfaces
{
    /// <summary>
    /// Marks a record the XML reorganizer sorts into folders.
    /// </summary>
    public interface IOrdering
    {
    }
}
