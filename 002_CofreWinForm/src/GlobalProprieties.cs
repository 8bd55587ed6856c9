namespace CofreWinForm
{
    /// <summary>
    /// Flags that hold for the lifetime of the process and reset on the next start.
    /// </summary>
    internal static class GlobalProprieties
    {
        /// <summary>
        /// Set once the company error message has been shown, so it is not shown again.
        /// </summary>
        private static bool errorCompanyMsgShow;
        /// <summary>
        /// Float do erro de registro do Download NFe IXVETEC
        /// </summary>
        private static bool errorInDownloadNFeIXVETECMsgShow;

        internal static bool ErrorCompanyMsgShow
        {
            get => errorCompanyMsgShow;
            set => errorCompanyMsgShow = value;
        }

        /// <summary>
        /// Get/Set do float de mensagem de erro de registro do Download NFeIXVETEC exibida
        /// até o proximo boot do sistema
        /// </summary>
        public static bool ErrorInDownloadNFeIXVETECMsgShow
        {
            get => errorInDownloadNFeIXVETECMsgShow;
            set => errorInDownloadNFeIXVETECMsgShow = value;
        }
    }
}
