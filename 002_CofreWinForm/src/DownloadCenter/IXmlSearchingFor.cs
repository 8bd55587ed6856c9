namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// A CF-e (SAT) read for the XML report; the report lists the readers by this type only.
    /// </summary>
    public interface IXmlSearchingForSat
    {
    }

    /// <summary>
    /// An NFS-e read for the XML report; the report lists the readers by this type only.
    /// </summary>
    public interface IXmlSearchingForNfSe
    {
    }
}
