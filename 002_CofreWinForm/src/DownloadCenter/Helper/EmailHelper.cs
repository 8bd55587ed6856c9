/*
 * Sends downloaded XML files and notices by email. The current SendEmail builds an SMTP message
 * from SmtpSettings and attaches the XML through an in-memory stream. The obsolete overload and
 * SendEmailCommunication instead post form fields to the UrlApi email endpoint through the proxy
 * that FazendaNFeService holds. Each method reports its outcome as a string rather than by
 * throwing.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using XmlLib;

namespace CofreWinForm.DownloadCenter.Helper
{
    public class EmailHelper
    {
        /// <summary>
        /// Rebuilt from the UrlApi app setting on every access; a missing setting leaves only the
        /// relative path, because null concatenates as empty.
        /// </summary>
        static string UrlSendEmail => ConfigurationManager.AppSettings["UrlApi"] + "/aws/email-send.ashx";

        [Obsolete]
        public static string SendEmail(string to, string fileName, string xml, ref string old)
        {
            using (var client = new WebClient())
            {
                // Assigning a fresh ProxyConfiguration is what sets up MyProxy and
                // UseDefaulCredentials, which are read on the next lines.
                FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                client.Proxy = FazendaNFeService.MyProxy;
                client.UseDefaultCredentials = FazendaNFeService.UseDefaulCredentials;
                var collection = new NameValueCollection();
                collection["sessionguid"] = Data.info.MyInformation.sessionGuid;
                collection["email"] = to;
                collection["xml"] = xml;
                collection["filename"] = fileName;
                // UploadValues posts the collection as a form, and the reply bytes are decoded
                // with the system default encoding and returned as-is.
                var arquivo = client.UploadValues(UrlSendEmail, collection);
                return Encoding.Default.GetString(arquivo);
            }
        }

        public static string SendEmail(string to, string fileName, string xml)
        {
            try
            {
                // When SMTP is switched off this reports "success" without sending anything, so
                // callers cannot tell a skipped send from a real one.
                if (!SmtpSettings.UseSmtp)
                {
                    return "success";
                }

                if (!SmtpSettings.IsValidSmtpSettings())
                    return "SMTP Config isn't valid";

                var message = new MailMessage();

                // DisplayName must hold a valid address; a bad value makes MailAddress throw, and
                // the method then returns "failure".
                message.From = new MailAddress(SmtpSettings.DisplayName);
                message.To.Add(new MailAddress(to));
                message.Subject = "NF-e IXVETEC: Envio automático de xml";
                message.Body = $"Segue em anexo xml baixado pelo programa NF-e IXVETEC, na data: {DateTime.Now}";
                message.IsBodyHtml = true;
                message.Attachments.Add(new Attachment(GenerateStreamFromString(xml), fileName));

                using (var smtp = new SmtpClient())
                {
                    smtp.UseDefaultCredentials = false;
                    smtp.EnableSsl = SmtpSettings.EnableSsl;
                    smtp.Credentials = new
                     NetworkCredential(
                     SmtpSettings.Username, SmtpSettings.Password);
                    smtp.Host = SmtpSettings.Host;
                    // IsValidSmtpSettings has already checked that Port parses as a non-zero int,
                    // so this conversion does not fail on bad text.
                    smtp.Port = Convert.ToInt32(SmtpSettings.Port);
                    smtp.Send(message);
                }

                return "success";
            }
            catch (Exception ex)
            {
                // Every exception, including SMTP rejection and bad addresses, collapses into the
                // same "failure" result, and the details are discarded.
                return "failure";
            }
        }

        public static string SendEmailCommunication(string to, string subject, string name, string cnpj, string data, string messageExpired, string messageDanger)
        {
            using (var client = new WebClient())
            {
                FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                client.Proxy = FazendaNFeService.MyProxy;
                client.UseDefaultCredentials = FazendaNFeService.UseDefaulCredentials;
                var collection = new NameValueCollection();
                collection["sessionguid"] = Data.info.MyInformation.sessionGuid;
                collection["email"] = to;
                collection["subject"] = subject;
                collection["name"] = name;
                collection["cnpj"] = cnpj;
                collection["data"] = data;
                collection["messageExpired"] = messageExpired;
                collection["messageDanger"] = messageDanger;

                // Same endpoint as the XML sender; the communication=true query marks the request
                // as a notice rather than an attachment.
                var arquivo = client.UploadValues(UrlSendEmail + "?communication=true", collection);
                return Encoding.Default.GetString(arquivo);
            }
        }

        /// <summary>
        /// The writer is flushed but not disposed, because disposing it would close the stream. The
        /// position is reset to 0 so the attachment reads from the start; the text is written with
        /// StreamWriter's default UTF-8 encoding.
        /// </summary>
        static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
