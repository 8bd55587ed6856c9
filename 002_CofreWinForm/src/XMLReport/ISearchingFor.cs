namespace XMLReport
{
    /// <summary>
    /// A document read for the XML report. The readers share no member: the report lists them
    /// by this type only.
    /// </summary>
    public interface IXMLSearchingFor
    {
    }

    /// <summary>
    /// One line of a document (product, duplicate, payment) read for the XML report.
    /// </summary>
    public interface IItensSearchingFor
    {
        /// <summary>
        /// The report's CFOP fields take the first product's.
        /// </summary>
        string CFOP { get; }
    }
}
