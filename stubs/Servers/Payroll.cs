// Stand-in for the outside payroll service that Logic (003) sends payroll sheets to
// (EldeRen/FolhaRequestDownload, addresses from FolhaRequestUtil: /ui/autenticacao.aspx and
// /ui/{system}/servico-planilha-apontamento.aspx). Sign-in accepts only the accounts in its setting
// PayrollUsers ("email|password|cnpj", separated by ';') and answers with a session cookie; the upload
// page takes the sheet (multipart form data) of a signed-in session and answers the text file of the
// system's layout, converted by the library's own code (FolhaObjectServiceV2 and the layouts of
// FolhaObjectUtilityService), or 422 with the reading error.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Logic.EldeRen;
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;

namespace Servers
{
    public class Payroll : StandIn
    {
        private const string Cookie = "PayrollSession";
        private const string UploadPage = "/servico-planilha-apontamento.aspx";

        /// <summary>Upload pages whose folder is not the system's name in lower case.</summary>
        private static readonly Dictionary<string, EnumTypeSystem> Folders = new Dictionary<string, EnumTypeSystem>
        {
            { "consisanet", EnumTypeSystem.Consisanet_Movimentação },
            { "questor1", EnumTypeSystem.QuestorLayout_01 },
            { "questor2", EnumTypeSystem.QuestorLayout_02 },
            { "tron", EnumTypeSystem.Tron_Referência },
        };

        private static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (path.Equals("/ui/autenticacao.aspx", StringComparison.OrdinalIgnoreCase))
            {
                SigningIn(context);
                return true;
            }
            if (!path.StartsWith("/ui/", StringComparison.OrdinalIgnoreCase) || !path.EndsWith(UploadPage, StringComparison.OrdinalIgnoreCase))
                return false;

            var session = context.Request.Cookies[Cookie];
            if (session == null || !Sessions.ContainsKey(session.Value))
            {
                Reply(context, "sign in first", "text/plain", 401);
                return true;
            }
            var folder = path.Substring(4, path.Length - 4 - UploadPage.Length).ToLowerInvariant();
            EnumTypeSystem system;
            if (!Folders.TryGetValue(folder, out system) && !Enum.TryParse(Enum.GetNames(typeof(EnumTypeSystem)).FirstOrDefault(n => n.ToLowerInvariant() == folder) ?? "-", out system))
            {
                Reply(context, "no system " + folder, "text/plain", 404);
                return true;
            }
            Converting(context, system);
            return true;
        }

        private static void SigningIn(HttpListenerContext context)
        {
            var form = ReadBody(context).Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
            var known = Setting("PayrollUsers", string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(u => u.Split('|'))
                .Any(u => u.Length == 3 && form.TryGetValue("email", out var email) && string.Equals(u[0].Trim(), email, StringComparison.OrdinalIgnoreCase)
                    && form.TryGetValue("password", out var password) && u[1] == password
                    && form.TryGetValue("cnpj", out var cnpj) && u[2].Trim() == cnpj);
            if (!known)
            {
                Reply(context, "invalid account", "text/plain", 401);
                return;
            }
            var session = Guid.NewGuid().ToString("N");
            Sessions[session] = form["email"];
            context.Response.SetCookie(new System.Net.Cookie(Cookie, session, "/"));
            Reply(context, "ok", "text/plain");
        }

        private static void Converting(HttpListenerContext context, EnumTypeSystem system)
        {
            string fileName;
            var sheet = UploadedFile(context, out fileName);
            if (sheet == null)
            {
                Reply(context, "no sheet", "text/plain", 400);
                return;
            }

            // The conversion reads and writes numbers and dates as the service's pt-BR culture does.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            var service = new FolhaObjectServiceV2();
            string status;
            var folha = service.ConvertDocByteToObjectFolha(sheet, new FolhaObject { FileName = fileName }, system, out status);
            if (!string.IsNullOrEmpty(status))
            {
                Reply(context, status, "text/plain; charset=utf-8", 422);
                return;
            }
            var text = service.ConvertObjectToTxtFolha(FolhaObjectUtilityService.SelectSetting(system.ToString()), folha);
            context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + FolhaRequestUtil.FileNameAllVersion(folha, system) + "\"");
            Reply(context, text, "text/plain; charset=utf-8");
        }

        /// <summary>The bytes and name of the file part of a multipart/form-data body.</summary>
        private static byte[] UploadedFile(HttpListenerContext context, out string fileName)
        {
            fileName = null;
            var type = context.Request.ContentType ?? string.Empty;
            var at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                return null;
            var boundary = Encoding.ASCII.GetBytes("\r\n--" + type.Substring(at + 9).Trim('"'));
            byte[] body;
            using (var memory = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
            var name = text.IndexOf("filename=\"", StringComparison.Ordinal);
            if (name < 0)
                return null;
            fileName = text.Substring(name + 10, text.IndexOf('"', name + 10) - name - 10);
            var start = text.IndexOf("\r\n\r\n", name, StringComparison.Ordinal) + 4;
            var end = text.IndexOf(Encoding.ASCII.GetString(boundary), start, StringComparison.Ordinal);
            return body.Skip(start).Take(end - start).ToArray();
        }
    }
}
