namespace CofreWinForm
{
    /// <summary>
    /// What the download queue finds at a file's place in the download folder before fetching it.
    /// </summary>
    public enum EnumportalTxt
    {
        notExists = 0,
        FileAlreadyExists = 1
    }
}
