namespace XMLReportCTe
{
    /// <summary>
    /// A CT-e read for the XML report. The readers share no member: the report lists them by this
    /// type only.
    /// </summary>
    public interface IXMLSearchingForCTe
    {
    }
}
