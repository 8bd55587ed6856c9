namespace CofreWinForm
{
    /// <summary>
    /// Kind of a log entry, stored as its number in the logType column of log.db.
    /// </summary>
    public enum LogEnumType
    {
        ErrorGeneral = 1,
        SQLiteError = 2,
        ErrorInUpload = 3,
        ErrorInLoging = 4,
        ErrorTempXmlSaver = 5,
        ErrorInListFiles = 6,
        CofreNFeNotDownloaded = 7,
        /// <summary>
        /// SqLiteHelper.UpdateXml writes this number for every XML the service accepted.
        /// </summary>
        XmlSentSuccess = 21
    }
}
