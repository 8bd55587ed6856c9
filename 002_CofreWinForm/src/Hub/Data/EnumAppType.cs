namespace CofreWinForm.Hub.Data
{
    /// <summary>
    /// Which interface the download centre shows: the Hub, the NF-e download centre, or both.
    /// </summary>
    public enum EnumAppType
    {
        Hub,
        Nfe,
        NfeHub
    }
}
