using Logic.EldeRen.Enum;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Logic.EldeRen
{
    /// <summary>
    /// Sends a payroll sheet to the payroll service of FolhaRequestUtil: signs in with the account (its session
    /// cookie goes on to the next request), then posts the sheet as multipart form data to the page of the system.
    /// The request comes back ready: its response is the converted text file, named as FolhaRequestUtil.FileName.
    /// </summary>
    public class FolhaRequestDownload : IFolhaRequestDownload
    {
        public HttpWebRequest DownloadExcel(string email, string password, string cnpj, EnumTypeSystem typeSystem,
            byte[] formData, string excelFileName, out string fileName)
        {
            fileName = FolhaRequestUtil.FileName(typeSystem);
            var cookies = new CookieContainer();

            var login = (HttpWebRequest)WebRequest.Create(FolhaRequestUtil.UrlLoginFolha);
            login.Method = "POST";
            login.CookieContainer = cookies;
            login.ContentType = "application/x-www-form-urlencoded";
            Write(login, Encoding.UTF8.GetBytes(string.Format("email={0}&password={1}&cnpj={2}",
                Uri.EscapeDataString(email), Uri.EscapeDataString(password), Uri.EscapeDataString(cnpj))));
            using (login.GetResponse())
            {
            }

            var boundary = "----" + DateTime.Now.Ticks.ToString("x");
            var request = (HttpWebRequest)WebRequest.Create(FolhaRequestUtil.SelectUrlFolha(typeSystem));
            request.Method = "POST";
            request.CookieContainer = cookies;
            request.Referer = FolhaRequestUtil.UrlRefererFolha;
            request.ContentType = "multipart/form-data; boundary=" + boundary;

            using (var body = new MemoryStream())
            {
                var head = Encoding.UTF8.GetBytes(string.Format("--{0}\r\nContent-Disposition: form-data; name=\"planilha\"; filename=\"{1}\"\r\n" +
                    "Content-Type: application/vnd.openxmlformats-officedocument.spreadsheetml.sheet\r\n\r\n", boundary, excelFileName));
                var tail = Encoding.UTF8.GetBytes(string.Format("\r\n--{0}--\r\n", boundary));
                body.Write(head, 0, head.Length);
                body.Write(formData, 0, formData.Length);
                body.Write(tail, 0, tail.Length);
                Write(request, body.ToArray());
            }
            return request;
        }

        private static void Write(HttpWebRequest request, byte[] body)
        {
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
