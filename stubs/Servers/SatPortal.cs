// Stand-in for the SEFAZ-SP CF-e/SAT portal that the download centre's scraper (DownloadSatV2, setting
// SatPortalUrl) drives in a browser, under /COMSAT/: the certificate sign-in page (there is no TLS client
// authentication here, so the certificate comes in the form field "certificado"; it must be in its validity
// and its subject names the CNPJ), the companies the signed-in CNPJ acts for (its procurations, setting
// SatPortalProcurations "procurator=client,client;…", else itself), the selected company's SAT equipment and
// its CF-e lots per period: one lot per emission day, downloaded as a zip of the CF-e XML files held in
// {SatPortalData}/{company cnpj}/{equipment serial}/. Equipment named in setting SatPortalErrorSeries
// (comma-separated) gets the portal's error return (resLote) instead of its lots.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace Servers
{
    /// <summary>
    /// Handle answers only paths under /COMSAT/, and it checks them in a fixed order. The sign-in
    /// pages are open to anyone. Every other page needs a session cookie that is found in the
    /// in-memory Sessions map. The equipment and lot pages also need a company chosen on
    /// Contribuintes/Selecionar; without one the request is redirected a step back. Login turns the
    /// posted certificate into the session's CNPJ, and Companies limits which company may be
    /// selected. Equipments, Cfes, Lots and DownloadLot read the data folder again on every
    /// request, so files added while running show at once.
    /// </summary>
    public class SatPortal : StandIn
    {
        private const string Root = "/COMSAT/";
        private const string SessionCookie = "COMSATSESSION";
        private const string Html = "text/html; charset=utf-8";

        private class Session
        {
            public string Cnpj;
            public string Selected;
        }

        private static readonly ConcurrentDictionary<string, Session> Sessions = new ConcurrentDictionary<string, Session>();

        private static string DataRoot => Setting("SatPortalData", Path.Combine(DataFolder, "sat"));

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Root, StringComparison.OrdinalIgnoreCase))
                return false;
            var page = path.Substring(Root.Length).TrimEnd('/');
            var query = context.Request.QueryString;

            if (page == string.Empty || page == "Account/Login")
            {
                if (context.Request.HttpMethod == "POST")
                    Login(context);
                else
                    Reply(context, LoginPage(null), Html);
                return true;
            }

            var cookie = context.Request.Cookies[SessionCookie];
            if (cookie == null || !Sessions.TryGetValue(cookie.Value, out var session))
            {
                Redirect(context, Root);
                return true;
            }

            if (page == "Account/Logout")
            {
                Sessions.TryRemove(cookie.Value, out _);
                Reply(context, LoginPage(null), Html);
                return true;
            }
            if (page == "Contribuintes")
            {
                var rows = Companies(session.Cnpj).Select(c => $"<tr><td>{FormatCnpj(c)}</td>"
                    + $"<td><a class=\"selecionar\" href=\"{Root}Contribuintes/Selecionar?cnpj={c}\">Selecionar</a></td></tr>");
                Reply(context, Page("Selecionar contribuinte", Table("contribuintes", new[] { "CNPJ", "" }, rows)), Html);
                return true;
            }
            if (page == "Contribuintes/Selecionar")
            {
                if (!Companies(session.Cnpj).Contains(query["cnpj"]))
                {
                    Reply(context, Page("Erro", "<div id=\"erro\">Contribuinte não autorizado.</div>"), Html, 403);
                    return true;
                }
                session.Selected = query["cnpj"];
                Redirect(context, Root + "Inicio");
                return true;
            }
            if (session.Selected == null)
            {
                Redirect(context, Root + "Contribuintes");
                return true;
            }

            switch (page)
            {
                case "Inicio":
                    Reply(context, Page("Início", $"<p>Contribuinte: <span id=\"cnpjContribuinte\">{FormatCnpj(session.Selected)}</span></p>"
                        + $"<p><a href=\"{Root}Equipamentos\">Equipamentos SAT</a> | <a href=\"{Root}Lotes\">Consultar lotes</a> | <a href=\"{Root}Account/Logout\">Sair</a></p>"), Html);
                    return true;
                case "Equipamentos":
                    // Situação is always ATIVO here, and Última comunicação is the newest CF-e
                    // emission time found in the equipment's folder, whereas the portal reports
                    // the equipment's actual state.
                    var equipments = Equipments(session.Selected).Select(e => $"<tr><td>{e}</td><td>ATIVO</td>"
                        + $"<td>{Cfes(session.Selected, e).Select(c => (DateTime?)c.Value).Max()?.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture)}</td></tr>");
                    Reply(context, Page("Equipamentos SAT", Table("equipamentos", new[] { "Número de série", "Situação", "Última comunicação" }, equipments)), Html);
                    return true;
                case "Lotes":
                    Reply(context, Page("Consultar lotes", LotsForm(query) + Lots(session.Selected, query)), Html);
                    return true;
                case "Lotes/Download":
                    DownloadLot(context, session.Selected, query["serie"], query["lote"]);
                    return true;
            }
            return false;
        }

        private static void Login(HttpListenerContext context)
        {
            string cnpj = null;
            try
            {
                var certificate = new X509Certificate2(Convert.FromBase64String(HttpUtility.ParseQueryString(ReadBody(context))["certificado"] ?? string.Empty));
                // Only the posted public certificate is examined, for its validity dates and for a
                // run of 14 digits in its subject. Possession of the private key is never proven,
                // unlike a sign-in over TLS client authentication, which always requires it.
                if (certificate.NotBefore <= DateTime.Now && certificate.NotAfter >= DateTime.Now)
                    cnpj = Regex.Match(certificate.Subject, @"\d{14}").Value;
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(cnpj))
            {
                Reply(context, LoginPage("Certificado digital inválido ou fora da validade."), Html);
                return;
            }

            var id = Guid.NewGuid().ToString("N");
            Sessions[id] = new Session { Cnpj = cnpj };
            context.Response.AppendCookie(new Cookie(SessionCookie, id, "/"));
            Redirect(context, Root + "Contribuintes");
        }

        /// <summary>The clients of a procurator (setting SatPortalProcurations), or the CNPJ itself.</summary>
        private static List<string> Companies(string cnpj)
        {
            foreach (var procuration in Setting("SatPortalProcurations", string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = procuration.Split('=');
                if (parts[0].Trim() == cnpj && parts.Length > 1)
                    return parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
            }
            return new List<string> { cnpj };
        }

        private static IEnumerable<string> Equipments(string cnpj)
        {
            var folder = Path.Combine(DataRoot, cnpj);
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(e => e) : Enumerable.Empty<string>();
        }

        /// <summary>The CF-e files of one equipment with their emission time (ide/dEmi + hEmi).</summary>
        private static Dictionary<string, DateTime> Cfes(string cnpj, string serie)
        {
            var cfes = new Dictionary<string, DateTime>();
            var folder = Path.Combine(DataRoot, cnpj, Path.GetFileName(serie ?? string.Empty));
            if (string.IsNullOrEmpty(serie) || !Directory.Exists(folder))
                return cfes;
            foreach (var file in Directory.GetFiles(folder, "*.xml"))
            {
                var xml = new XmlDocument();
                xml.Load(file);
                var ide = xml.SelectSingleNode("//*[local-name()='infCFe']/*[local-name()='ide']");
                cfes[file] = DateTime.ParseExact(ide["dEmi"].InnerText + ide["hEmi"].InnerText, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            return cfes;
        }

        private static string LotsForm(System.Collections.Specialized.NameValueCollection query)
        {
            return $"<form method=\"get\" action=\"{Root}Lotes\">"
                + $"Equipamento <input type=\"text\" id=\"serie\" name=\"serie\" value=\"{WebUtility.HtmlEncode(query["serie"])}\"/> "
                + $"De <input type=\"text\" id=\"dataInicio\" name=\"dataInicio\" value=\"{WebUtility.HtmlEncode(query["dataInicio"])}\"/> "
                + $"Até <input type=\"text\" id=\"dataFim\" name=\"dataFim\" value=\"{WebUtility.HtmlEncode(query["dataFim"])}\"/> "
                + "<button type=\"submit\" id=\"btnConsultar\">Consultar</button></form>";
        }

        /// <summary>The lots (one per emission day) of the equipment in the period asked for.</summary>
        private static string Lots(string cnpj, System.Collections.Specialized.NameValueCollection query)
        {
            var pt = new CultureInfo("pt-BR");
            if (query["serie"] == null)
                return string.Empty;
            if (!DateTime.TryParseExact(query["dataInicio"], "dd/MM/yyyy", pt, DateTimeStyles.None, out var from)
                || !DateTime.TryParseExact(query["dataFim"], "dd/MM/yyyy", pt, DateTimeStyles.None, out var to))
                return "<div id=\"erro\">Período inválido.</div>";
            if (!Equipments(cnpj).Contains(query["serie"]))
                return "<div id=\"erro\">Equipamento não encontrado para o contribuinte.</div>";

            var rows = Cfes(cnpj, query["serie"]).Values.Where(d => d.Date >= from && d.Date <= to).GroupBy(d => d.Date).OrderBy(g => g.Key)
                .Select(g => $"<tr><td>{WebUtility.HtmlEncode(query["serie"])}{g.Key:yyyyMMdd}</td><td>{g.Max().ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture)}</td><td>{g.Count()}</td>"
                    + $"<td><a class=\"download\" href=\"{Root}Lotes/Download?serie={HttpUtility.UrlEncode(query["serie"])}&amp;lote={g.Key:yyyyMMdd}\">Baixar</a></td></tr>");
            return Table("lotes", new[] { "Lote", "Recebido em", "CF-e", "Arquivo" }, rows);
        }

        private static void DownloadLot(HttpListenerContext context, string cnpj, string serie, string lote)
        {
            if (Setting("SatPortalErrorSeries", string.Empty).Split(',').Select(s => s.Trim()).Contains(serie))
            {
                Reply(context, $"<resLote><infContribuinte><CNPJ>{cnpj}</CNPJ></infContribuinte><Lote><nLote>{WebUtility.HtmlEncode(serie + lote)}</nLote>"
                    + $"<dhEnvioLote>{WebUtility.HtmlEncode(lote)}000000</dhEnvioLote><cStat>999</cStat><xMotivo>Erro não catalogado ao consultar o lote.</xMotivo></Lote></resLote>");
                return;
            }

            var files = Cfes(cnpj, serie).Where(c => c.Value.ToString("yyyyMMdd") == lote).Select(c => c.Key).ToList();
            if (files.Count == 0)
            {
                Reply(context, Page("Erro", "<div id=\"erro\">Lote não encontrado.</div>"), Html, 404);
                return;
            }

            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
                    foreach (var file in files)
                        using (var entry = zip.CreateEntry(Path.GetFileName(file)).Open())
                        {
                            var bytes = File.ReadAllBytes(file);
                            entry.Write(bytes, 0, bytes.Length);
                        }
                context.Response.AddHeader("Content-Disposition", $"attachment; filename=\"{serie}{lote}.zip\"");
                Reply(context, buffer.ToArray(), "application/zip");
            }
        }

        private static string LoginPage(string message)
        {
            return Page("Acesso ao sistema", (message == null ? string.Empty : $"<div id=\"erro\">{WebUtility.HtmlEncode(message)}</div>")
                + $"<form method=\"post\" action=\"{Root}Account/Login\"><input type=\"hidden\" id=\"certificado\" name=\"certificado\"/>"
                + "<button type=\"submit\" id=\"btnCertificado\">Certificado Digital</button></form>");
        }

        private static string Page(string title, string body)
        {
            return $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"/><title>CF-e SAT - {title}</title></head><body><h1>{title}</h1>{body}</body></html>";
        }

        private static string Table(string id, string[] headers, IEnumerable<string> rows)
        {
            return $"<table id=\"{id}\"><thead><tr>{string.Concat(headers.Select(h => $"<th>{h}</th>"))}</tr></thead><tbody>{string.Concat(rows)}</tbody></table>";
        }

        private static void Redirect(HttpListenerContext context, string location)
        {
            context.Response.StatusCode = 302;
            context.Response.RedirectLocation = location;
            context.Response.Close();
        }

        private static string FormatCnpj(string cnpj)
        {
            return cnpj.Length == 14 ? Convert.ToUInt64(cnpj).ToString(@"00\.000\.000\/0000\-00") : cnpj;
        }
    }
}
