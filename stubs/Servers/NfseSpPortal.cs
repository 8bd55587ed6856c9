// Stand-in for the São Paulo NFS-e portal that NFSeBrasil.NfseSpPortal.DownloadNfseSpPortal drives in
// a headless Chrome (setting NfseSpPortalUrl → {prefix}nfe-sp): plain HTML pages under /nfe-sp/.
// login.aspx: CPF/CNPJ and password (accounts in setting NfseSpPortalUsers "cnpj|password;…"), or a
// certificate: the page's challenge signed with the certificate's key (RSA, SHA-256) and sent with the
// certificate, whose CNPJ (the digits after ':' in its CN) must be an account. contribuintes.aspx: the
// companies the procurator represents (setting NfseSpPortalCompanies "procurator|ccm|name;…");
// contribuinte.aspx?ccm= selects one. exportacao.aspx: the selected company's notes of a month from the
// NFS-e folder (see NfseConsult.cs) issued, received or brokered by its ccm, as a file in the chosen
// format (Txt fixed width, Txt_Tabulado, Csv) and layout version (V1–V4: header record with the
// version, then 3 + N columns per note, then a trailer with the count). guias.aspx: the company's ISS
// guides of a month in a situation, from {StandInData}/nfsesp-guias.txt (lines
// "ccm;month;year;due date;value;situation;number;issue date"); emitir.aspx issues a guide (next
// number, today's date) and guia.aspx gives a guide as a PDF.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace Servers
{
    public class NfseSpPortal : StandIn
    {
        private const string Base = "/nfe-sp/";
        private static readonly ConcurrentDictionary<string, string[]> Sessions = new ConcurrentDictionary<string, string[]>();
        private static readonly ConcurrentDictionary<string, bool> Challenges = new ConcurrentDictionary<string, bool>();
        private static readonly object GuidesLock = new object();

        private static string GuidesFile => Path.Combine(DataFolder, "nfsesp-guias.txt");

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Base, StringComparison.OrdinalIgnoreCase))
                return false;

            var page = path.Substring(Base.Length).ToLowerInvariant();
            var form = context.Request.HttpMethod == "POST" ? HttpUtility.ParseQueryString(ReadBody(context)) : context.Request.QueryString;
            var token = context.Request.Cookies["ASP.NET_SessionId"]?.Value;
            Sessions.TryGetValue(token ?? string.Empty, out var session);

            if (page == "login.aspx")
            {
                Login(context, form);
                return true;
            }
            if (session == null)
            {
                Redirect(context, "login.aspx");
                return true;
            }

            var companies = Companies(session[0]);
            switch (page)
            {
                case "logout.aspx":
                    Sessions.TryRemove(token, out _);
                    Redirect(context, "login.aspx");
                    return true;
                case "contribuintes.aspx":
                    Html(context, session, "<table id=\"tbContribuintes\"><tr><th>CCM</th><th>Razão Social</th><th></th></tr>" + string.Concat(companies.Select(c =>
                        $"<tr><td>{c[1]}</td><td>{HtmlEncode(c[2])}</td><td><a href=\"contribuinte.aspx?ccm={c[1]}\">Selecionar</a></td></tr>")) + "</table>");
                    return true;
                case "contribuinte.aspx":
                    var chosen = companies.FirstOrDefault(c => c[1] == form["ccm"]);
                    if (chosen != null)
                        Sessions[token] = new[] { session[0], chosen[1], chosen[2] };
                    Redirect(context, chosen == null ? "contribuintes.aspx" : "menu.aspx");
                    return true;
            }

            if (session[1] == null)
            {
                Redirect(context, "contribuintes.aspx");
                return true;
            }

            switch (page)
            {
                case "menu.aspx":
                    Html(context, session, "<a id=\"lnkExportacao\" href=\"exportacao.aspx\">Exportação de arquivos</a> <a id=\"lnkGuias\" href=\"guias.aspx\">Guias de ISS</a>");
                    return true;
                case "exportacao.aspx":
                    Html(context, session, ExportPage(session[1], form));
                    return true;
                case "arquivo.aspx":
                    var file = ExportFile(session[1], form);
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=" + file.Key);
                    Reply(context, file.Value, "text/plain; charset=utf-8");
                    return true;
                case "guias.aspx":
                    Html(context, session, GuidesPage(session[1], form));
                    return true;
                case "emitir.aspx":
                    Redirect(context, "guia.aspx?numero=" + Issue(session[1], int.Parse(form["guia"])));
                    return true;
                case "guia.aspx":
                    var guide = Guides().FirstOrDefault(g => g[0] == session[1] && g[6] == form["numero"]);
                    if (guide == null)
                        return false;
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=guia_" + guide[6] + ".pdf");
                    Reply(context, Pdf($"Guia de ISS nº {guide[6]}", $"CCM {guide[0]} - {session[2]}", $"Incidência {guide[1]}/{guide[2]}",
                        $"Vencimento {guide[3]}", $"Valor R$ {guide[4]}", $"Emissão {guide[7]}"), "application/pdf");
                    return true;
            }
            return false;
        }

        private static void Login(HttpListenerContext context, System.Collections.Specialized.NameValueCollection form)
        {
            string message = null, account = null;
            if (form["acao"] == "senha")
            {
                account = Users().FirstOrDefault(u => u[0] == Digits(form["txtUsuario"]) && u[1] == form["txtSenha"])?[0];
                message = account == null ? "CPF/CNPJ ou senha inválidos." : null;
            }
            else if (form["acao"] == "certificado")
            {
                var certificate = new X509Certificate2(Convert.FromBase64String(form["certificado"] ?? string.Empty));
                var cnpj = Regex.Match(certificate.GetNameInfo(X509NameType.SimpleName, false), @":(\d{14})").Groups[1].Value;
                bool signed = Challenges.TryRemove(form["desafio"] ?? string.Empty, out _) && certificate.GetRSAPublicKey().VerifyData(
                    Encoding.UTF8.GetBytes(form["desafio"]), Convert.FromBase64String(form["assinatura"] ?? string.Empty), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                account = signed && certificate.NotAfter > DateTime.Now ? Users().FirstOrDefault(u => u[0] == cnpj)?[0] : null;
                message = account == null ? "Certificado digital inválido ou não cadastrado." : null;
            }

            if (account != null)
            {
                var token = Guid.NewGuid().ToString("N");
                Sessions[token] = new[] { account, null, null };
                context.Response.AppendCookie(new Cookie("ASP.NET_SessionId", token, Base));
                Redirect(context, "contribuintes.aspx");
                return;
            }

            var challenge = Guid.NewGuid().ToString("N");
            Challenges[challenge] = true;
            Html(context, null, $"<span id=\"lblMensagem\">{HtmlEncode(message)}</span>"
                + "<form method=\"post\" action=\"login.aspx\"><input id=\"txtUsuario\" name=\"txtUsuario\"/> <input type=\"password\" id=\"txtSenha\" name=\"txtSenha\"/>"
                + "<button type=\"submit\" id=\"btnEntrar\" name=\"acao\" value=\"senha\">Entrar</button></form>"
                + $"<form method=\"post\" action=\"login.aspx\"><input type=\"hidden\" id=\"desafio\" name=\"desafio\" value=\"{challenge}\"/>"
                + "<input type=\"hidden\" id=\"certificado\" name=\"certificado\"/><input type=\"hidden\" id=\"assinatura\" name=\"assinatura\"/>"
                + "<button type=\"submit\" id=\"btnCertificado\" name=\"acao\" value=\"certificado\">Certificado Digital</button></form>");
        }

        private static string ExportPage(string ccm, System.Collections.Specialized.NameValueCollection form)
        {
            string link = form["tipo"] == null ? string.Empty
                : $"<a id=\"lnkArquivo\" href=\"arquivo.aspx?{string.Join("&", new[] { "tipo", "serie", "versao", "formato", "mes", "ano" }.Select(k => k + "=" + HttpUtility.UrlEncode(form[k])))}\">{ExportFile(ccm, form).Key}</a>";
            return "<form method=\"post\" action=\"exportacao.aspx\">"
                + Select("tipo", "emitidas|NFS-e Emitidas", "recebidas|NFS-e Recebidas", "intermediadas|NFS-e Intermediadas", "nfts-tomados|NFTS Serviços Tomados", "nfts-intermediados|NFTS Intermediados")
                + Select("serie", "All|Todos", "Lote|NFS-e via Lote", "Online|NFS-e Online", "Rps_Sem_Serie|RPS sem Série", "Rps_Serie_E|RPS Série: E")
                + Select("versao", "V1|Layout V. 001", "V2|Layout V. 002", "V3|Layout V. 003", "V4|Layout V. 004")
                + Select("formato", "Txt|TXT", "Txt_Tabulado|TXT Tabulado", "Csv|CSV")
                + "<input name=\"mes\"/> <input name=\"ano\"/> <button type=\"submit\" id=\"btnExportar\">Exportar</button></form>" + link;
        }

        /// <summary>
        /// File name and content of the export the form asks for.
        /// </summary>
        private static KeyValuePair<string, string> ExportFile(string ccm, System.Collections.Specialized.NameValueCollection form)
        {
            int month = int.Parse(form["mes"]), year = int.Parse(form["ano"]), version = int.Parse(form["versao"].Substring(1));
            string kind = form["tipo"], format = form["formato"];
            var party = kind == "emitidas" ? "PrestadorServico" : kind == "recebidas" ? "TomadorServico" : kind == "intermediadas" ? "IntermediarioServico" : null;
            Directory.CreateDirectory(NfseConsult.NfseFolder);
            var notes = party == null ? new List<XElement>() : Directory.GetFiles(NfseConsult.NfseFolder, "*.xml").Select(f => XElement.Load(f)).Where(note =>
            {
                var emission = DateTime.Parse(NfseConsult.Value(note, "DataEmissao"));
                return emission.Month == month && emission.Year == year && NfseConsult.Value(NfseConsult.Child(note, party), "InscricaoMunicipal") == ccm;
            }).ToList();

            var lines = new List<string[]> { new[] { "1", version.ToString("000"), ccm, $"{year}{month:00}", form["serie"] } };
            lines.AddRange(notes.Select(note => new[] { "2", NfseConsult.Value(note, "Numero"), NfseConsult.Value(note, "DataEmissao"),
                NfseConsult.Value(NfseConsult.Child(note, "PrestadorServico"), "Cnpj"), NfseConsult.Value(note, "ValorServicos"),
                NfseConsult.Value(NfseConsult.Child(note, "TomadorServico"), "Cnpj"), NfseConsult.Value(note, "CodigoVerificacao"),
                NfseConsult.Value(NfseConsult.Child(note, "TomadorServico"), "RazaoSocial") }.Take(4 + version).ToArray()));
            lines.Add(new[] { "9", notes.Count.ToString() });

            var content = string.Join("\r\n", lines.Select(fields => format == "Txt" ? string.Concat(fields.Select(f => (f ?? string.Empty).PadRight(20)))
                : string.Join(format == "Csv" ? ";" : "\t", fields)));
            return new KeyValuePair<string, string>($"{kind}_{ccm}_{year}{month:00}{(format == "Txt_Tabulado" ? "_tab" : string.Empty)}.{(format == "Csv" ? "csv" : "txt")}", content);
        }

        private static string GuidesPage(string ccm, System.Collections.Specialized.NameValueCollection form)
        {
            var guides = Guides();
            var rows = form["situacao"] == null ? new List<string[]>()
                : guides.Where(g => g[0] == ccm && g[1] == form["mes"] && g[2] == form["ano"] && g[5] == form["situacao"]).ToList();
            return "<form method=\"post\" action=\"guias.aspx\">" + Select("situacao", "pendentes|Pendentes", "quitadas|Quitadas", "canceladas|Canceladas")
                + "<input name=\"mes\"/> <input name=\"ano\"/> <button type=\"submit\" id=\"btnConsultar\">Consultar</button></form>"
                + "<table id=\"tbGuias\"><tr><th>Incidência</th><th>Vencimento</th><th>Emissão</th><th>Valor</th><th>Guia</th></tr>"
                + string.Concat(rows.Select(g => $"<tr><td>{MonthName(g[1])}/{g[2]}</td><td>{g[3]}</td><td>{g[7]}</td><td>{g[4]}</td><td>"
                    + (g[6].Length > 0 ? $"<a href=\"guia.aspx?numero={g[6]}\">{g[6]}</a>" : $"<a href=\"emitir.aspx?guia={guides.IndexOf(g)}\">EMITIR GUIA</a>") + "</td></tr>"))
                + "</table>";
        }

        /// <summary>
        /// Issues a pending guide of the company (its line in the file): the next guide number and
        /// today's date.
        /// </summary>
        private static string Issue(string ccm, int line)
        {
            lock (GuidesLock)
            {
                var guides = Guides();
                var guide = guides.Where((g, i) => i == line && g[0] == ccm && g[5] == "pendentes").First();
                if (guide[6].Length == 0)
                {
                    guide[6] = (guides.Select(g => g[6].Length > 0 ? long.Parse(g[6]) : 0).Max() + 1).ToString();
                    guide[7] = DateTime.Now.ToString("dd/MM/yyyy");
                    File.WriteAllLines(GuidesFile, guides.Select(g => string.Join(";", g)));
                }
                return guide[6];
            }
        }

        private static List<string[]> Guides()
        {
            return File.Exists(GuidesFile) ? File.ReadAllLines(GuidesFile).Where(l => l.Trim().Length > 0).Select(l => l.Split(';')).ToList() : new List<string[]>();
        }

        private static IEnumerable<string[]> Users()
        {
            return Setting("NfseSpPortalUsers", string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Split('|'));
        }

        private static List<string[]> Companies(string procurator)
        {
            return Setting("NfseSpPortalCompanies", string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Split('|')).Where(c => c[0] == procurator).ToList();
        }

        private static string MonthName(string month)
        {
            return new[] { "Jan", "Fev", "Mar", "Abr", "Mai", "Jun", "Jul", "Ago", "Set", "Out", "Nov", "Dez" }[int.Parse(month) - 1];
        }

        private static string Select(string name, params string[] options)
        {
            return $"<select name=\"{name}\">" + string.Concat(options.Select(o => o.Split('|')).Select(o => $"<option value=\"{o[0]}\">{HtmlEncode(o[1])}</option>")) + "</select> ";
        }

        private static string HtmlEncode(string text) => WebUtility.HtmlEncode(text ?? string.Empty);

        private static string Digits(string text) => new string((text ?? string.Empty).Where(char.IsDigit).ToArray());

        private static void Html(HttpListenerContext context, string[] session, string body)
        {
            Reply(context, "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>NFS-e São Paulo</title></head><body>"
                + (session == null ? string.Empty : $"<a id=\"lnkSair\" href=\"logout.aspx\">Sair</a> <span id=\"lblContribuinte\">{session[1]} - {HtmlEncode(session[2])}</span><hr/>")
                + body + "</body></html>", "text/html; charset=utf-8");
        }

        private static void Redirect(HttpListenerContext context, string page)
        {
            context.Response.Redirect(Base + page);
            context.Response.Close();
        }

        /// <summary>
        /// A one-page PDF with the lines in Helvetica.
        /// </summary>
        internal static byte[] Pdf(params string[] lines)
        {
            var text = "BT /F1 12 Tf 50 780 Td 16 TL " + string.Concat(lines.Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '")) + " ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                $"<< /Length {Encoding.GetEncoding(1252).GetByteCount(text)} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            var latin = Encoding.GetEncoding(1252);
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(latin.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = latin.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("0000000000") + " 00000 n \n")));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return latin.GetBytes(pdf.ToString());
        }
    }
}
