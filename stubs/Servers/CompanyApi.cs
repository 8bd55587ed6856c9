// Stand-in for the vendor's company API (setting UrlApi of the tray program, e.g. {prefix}api; the
// services below are found under any base path), called by 002's download centre and 009's
// DownloadCounting: downloadcenter/danfe.ashx (field nfe: the NF-e XML in Base64),
// downloadcenter/nfcedanfe.ashx (fields nfce, nfcekey) and danfe/ctedactedata.php (field cte) answer
// a plain one-page DANFE / DANFE NFC-e / DACTE PDF computed from the posted XML (key, parties, items,
// totals); aws/email-send.ashx relays an e-mail to the SMTP server of the settings SmtpHost and
// SmtpPort (the downloaded XML attached, or with ?communication=true the certificate notice) and
// answers "success"; downloadcenter/downloadcount.ashx records each reported download, as a line of
// {StandInData}/downloadcount.txt, and answers "ok".
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace Servers
{
    /// <summary>
    /// Matches the end of the request path against the five Services and reads the posted form. The
    /// two DANFE services and the DACTE service turn the posted XML's key, number, series, date,
    /// parties, items and totals into text lines for NfseSpPortal.Pdf. The e-mail service sends
    /// through SmtpClient and answers "success". The count service appends one tab-separated line
    /// while holding CountLock, so that concurrent requests don't interleave their writes, and
    /// answers "ok". A missing element becomes empty text, and a missing party becomes "-".
    /// </summary>
    public class CompanyApi : StandIn
    {
        private static readonly object CountLock = new object();
        private static readonly string[] Services = { "/downloadcenter/danfe.ashx", "/downloadcenter/nfcedanfe.ashx", "/danfe/ctedactedata.php", "/aws/email-send.ashx", "/downloadcenter/downloadcount.ashx" };

        public override bool Handle(HttpListenerContext context, string path)
        {
            string service = Services.FirstOrDefault(s => path.EndsWith(s, StringComparison.OrdinalIgnoreCase));
            if (service == null) return false;

            var form = HttpUtility.ParseQueryString(ReadBody(context));
            if (service == Services[0])
            {
                Reply(context, Danfe("DANFE", XElement.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(form["nfe"])))), "application/pdf");
            }
            else if (service == Services[1])
            {
                Reply(context, Danfe("DANFE NFC-e", XElement.Parse(form["nfce"])), "application/pdf");
            }
            else if (service == Services[2])
            {
                Reply(context, Dacte(XElement.Parse(form["cte"])), "application/pdf");
            }
            else if (service == Services[3])
            {
                Reply(context, Mailing(form, context.Request.QueryString["communication"] == "true"), "text/plain");
            }
            else
            {
                lock (CountLock)
                {
                    File.AppendAllText(Path.Combine(DataFolder, "downloadcount.txt"), string.Join("\t", DateTime.Now.ToString("s"), SignIn.SessionCnpj(form["session"]),
                        form["cnpj"], form["xmlkey"], form["quantity"], form["nfe"]) + "\n");
                }
                Reply(context, "ok", "text/plain");
            }
            return true;
        }

        private static string Mailing(System.Collections.Specialized.NameValueCollection form, bool communication)
        {
            using (var smtp = new SmtpClient(Setting("SmtpHost", "127.0.0.1"), int.Parse(Setting("SmtpPort", "25"))))
            using (var mail = new MailMessage(Setting("SmtpFrom", "nao-responda@cofre.test"), form["email"]))
            {
                if (communication)
                {
                    mail.Subject = form["subject"];
                    mail.Body = $"{form["name"]} (CNPJ {form["cnpj"]}): o certificado digital {form["messageExpired"]} em {form["data"]}.\r\n{form["messageDanger"]}";
                }
                else
                {
                    mail.Subject = "XML " + form["filename"];
                    mail.Body = "Segue em anexo o XML " + form["filename"] + ".";
                    mail.Attachments.Add(new Attachment(new MemoryStream(Encoding.UTF8.GetBytes(form["xml"])), form["filename"], "text/xml"));
                }
                smtp.Send(mail);
            }
            return "success";
        }

        private static string Value(XElement parent, params string[] path)
        {
            var element = parent;
            foreach (var name in path)
                element = element?.Descendants().FirstOrDefault(e => e.Name.LocalName == name);
            return element?.Value ?? string.Empty;
        }

        private static string Party(XElement parent, string name)
        {
            var party = parent.Descendants().FirstOrDefault(e => e.Name.LocalName == name);
            return party == null ? "-" : $"{Value(party, "xNome")} - {(Value(party, "CNPJ") + Value(party, "CPF"))}";
        }

        private static string Key(XElement document, string infName, string prefix)
        {
            var info = document.DescendantsAndSelf().First(e => e.Name.LocalName == infName);
            return ((string)info.Attribute("Id")).Substring(prefix.Length);
        }

        private static string Date(string dateTime)
        {
            return DateTimeOffset.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.ToString("dd/MM/yyyy HH:mm") : dateTime;
        }

        /// <summary>DANFE of an NF-e or NFC-e (nfeProc or NFe).</summary>
        private static byte[] Danfe(string title, XElement nfe)
        {
            var lines = new[]
            {
                title + " - Documento Auxiliar da Nota Fiscal Eletrônica",
                "Chave de acesso: " + Key(nfe, "infNFe", "NFe"),
                $"Número: {Value(nfe, "ide", "nNF")}  Série: {Value(nfe, "ide", "serie")}  Emissão: {Date(Value(nfe, "ide", "dhEmi"))}",
                "Emitente: " + Party(nfe, "emit"),
                "Destinatário: " + Party(nfe, "dest"),
                "Produtos:"
            }.Concat(nfe.Descendants().Where(e => e.Name.LocalName == "det").Select(det =>
                $"  {Value(det, "cProd")} {Value(det, "xProd")}  Qtd {Value(det, "qCom")} x {Value(det, "vUnCom")} = {Value(det, "vProd")}"))
            .Concat(new[]
            {
                $"Valor dos produtos: {Value(nfe, "ICMSTot", "vProd")}  ICMS: {Value(nfe, "ICMSTot", "vICMS")}  Valor total da nota: {Value(nfe, "ICMSTot", "vNF")}",
                "Protocolo de autorização: " + Value(nfe, "protNFe", "nProt")
            });
            return NfseSpPortal.Pdf(lines.ToArray());
        }

        /// <summary>DACTE of a CT-e (cteProc or CTe).</summary>
        private static byte[] Dacte(XElement cte)
        {
            return NfseSpPortal.Pdf(
                "DACTE - Documento Auxiliar do Conhecimento de Transporte Eletrônico",
                "Chave de acesso: " + Key(cte, "infCte", "CTe"),
                $"Número: {Value(cte, "ide", "nCT")}  Série: {Value(cte, "ide", "serie")}  Emissão: {Date(Value(cte, "ide", "dhEmi"))}",
                "Emitente: " + Party(cte, "emit"),
                "Remetente: " + Party(cte, "rem"),
                "Destinatário: " + Party(cte, "dest"),
                "Tomador: " + Party(cte, "toma4"),
                "Valor total da prestação: " + Value(cte, "vPrest", "vTPrest"),
                "Protocolo de autorização: " + Value(cte, "protCTe", "nProt"));
        }
    }
}
