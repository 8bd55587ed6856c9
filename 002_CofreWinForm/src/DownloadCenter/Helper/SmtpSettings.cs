/*
 * Passes SMTP configuration from ConfigDownCenter through to EmailHelper. IsValidSmtpSettings
 * requires a non-empty username, password and host, plus a port that parses as a non-zero integer.
 * For example, "587" passes while "abc" or "0" fails. DisplayName is not checked here.
 */
using System;

namespace CofreWinForm.DownloadCenter.Helper
{
    /// <summary>
    /// Static facade over ConfigDownCenter; every member is read on each access.
    /// </summary>
    public class SmtpSettings
    {
        public static string DisplayName => ConfigDownCenter.FromSmtp;
        public static string Username => ConfigDownCenter.UserNameSmtp;
        public static string Password => ConfigDownCenter.PasswordSmtp;
        public static string Host => ConfigDownCenter.HostSmtp;
        public static string Port => ConfigDownCenter.PortSmtp;

        public static bool UseSmtp => ConfigDownCenter.UseSmtpSettings;
        public static bool EnableSsl => ConfigDownCenter.UseSslSmtp;
        public static bool UseDefaultCredentials => false;

        public static bool IsValidSmtpSettings()
        {
             if (String.IsNullOrEmpty(Username))
                return false;

            if (String.IsNullOrEmpty(Password))
                return false;

            if (String.IsNullOrEmpty(Host))
                return false;

            // The parsed value is kept so the zero check below can reject "0", which would
            // otherwise parse successfully.
            if (!int.TryParse(Port, out int port))
                return false;

            if (port == 0)
                return false;

            return true;
        }
    }
}
