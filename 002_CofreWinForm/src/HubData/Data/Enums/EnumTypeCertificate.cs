namespace HubData.Data.Enums
{
    /// <summary>
    /// Kind of certificate sent to the Hub; the program does not tell A1 from A3 and sends
    /// NotDefined.
    /// </summary>
    public enum EnumTypeCertificate
    {
        NotDefined
    }
}
