namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Which folder pattern of the settings (ConfigDownCenter.Organization*) a saved XML or PDF
    /// follows.
    /// </summary>
    public enum OrganizationTypes
    {
        NFe,
        NFeProcuration,
        CTe,
        CTeProcuration,
        NFSe,
        NFCe,
        SAT,
        Danfe,
        DanfeNFCe,
        Dacte
    }
}
