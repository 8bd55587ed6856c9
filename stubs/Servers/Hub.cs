// Stand-in for the vendor's Hub REST API (/hub/api/…), called by the tray program's download centre
// (002 CofreWinForm.Hub.Helper.HubApi: certificate registration, the Hub grid, the automatic
// download). Each signed-in client (a session the SignIn stand-in gave, header sessionguid; 401
// otherwise) has its folder hub/<cnpj> in the stand-in data folder with certificates.json (the
// certificates as registered, file and password still encrypted), companies.json (the companies
// under control, [name, cnpj]; registering a certificate adds its company, deleting it removes it)
// and pending.json (the keys waiting in the Hub's download queue: XmlKey, XmlType, DownloadType,
// DtOfAdd). A certificate is taken only when the file and password, decrypted with the key shared
// with the program (setting HubEncryptionKey), open it. The downloaded XML are those of the client's
// cloud index (004 MongoDBV2 on the MongoDB replacement at the setting UrlMongoDb, filled by the
// upload stand-in) that name a company under control; a pending key found there leaves the queue.
// Only keys added singly can be deleted from the queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using MongoDB.Bson;
using MongoDBHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XmlLib;

namespace Servers
{
    public class Hub : StandIn
    {
        private const string Root = "/hub/api/";

        private static readonly object Lock = new object();

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Root, StringComparison.OrdinalIgnoreCase)) return false;

            var cnpj = SignIn.SessionCnpj(context.Request.Headers["sessionguid"]);
            if (cnpj == null)
            {
                Reply(context, JsonConvert.SerializeObject(new { Success = false, Message = "LoginError" }), "application/json", 401);
                return true;
            }

            var route = path.Substring(Root.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            var method = context.Request.HttpMethod;
            var query = context.Request.QueryString;
            int.TryParse(query["skip"], out var skip);
            int.TryParse(query["take"], out var take);
            object answer;
            lock (Lock)
            {
                var folder = Path.Combine(DataFolder, "hub", cnpj);
                Directory.CreateDirectory(folder);
                if (route[0] == "certificates" && route.Length == 2 && route[1] == "cnpjs")
                    answer = Read(folder, "certificates").Select(c => (string)c["CnpjOrCpf"]).Skip(skip).ToList();
                else if (route[0] == "certificates" && route.Length == 1)
                    answer = Page(Read(folder, "certificates"), skip, take, "ListCertificates");
                else if (route[0] == "certificates" && method == "POST")
                    answer = Registering(folder, route[1], JObject.Parse(ReadBody(context)));
                else if (route[0] == "certificates" && method == "DELETE")
                    answer = DeletingCertificate(folder, route[1]);
                else if (route[0] == "companies")
                    answer = Read(folder, "companies");
                else if (route[0] == "xmls" && route[1] == "pending" && method == "DELETE")
                    answer = DeletingKey(folder, route[2]);
                else if (route[0] == "xmls" && route[1] == "pending")
                    answer = Page(Pending(folder, cnpj), skip, take, "ListXmlDownload");
                else if (route[0] == "xmls" && route[1] == "downloaded")
                    answer = Page(Downloaded(folder, cnpj, (EnumXmlType)Enum.Parse(typeof(EnumXmlType), query["type"], true)), skip, take, "ListXmlDownload");
                else
                    return false;
            }
            Reply(context, JsonConvert.SerializeObject(answer), "application/json");
            return true;
        }

        private static JArray Read(string folder, string name)
        {
            var file = Path.Combine(folder, name + ".json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        private static void Write(string folder, string name, JArray items)
        {
            File.WriteAllText(Path.Combine(folder, name + ".json"), items.ToString());
        }

        private static object Answer(bool success, string message)
        {
            return new { Success = success, Message = message };
        }

        /// <summary>Page skip (of take items) of the list, with the count of all items.</summary>
        private static JObject Page(IEnumerable<JToken> items, int skip, int take, string listName)
        {
            var all = items.ToList();
            return new JObject
            {
                ["Success"] = true,
                ["Message"] = string.Empty,
                ["Total"] = all.Count,
                [listName] = new JArray(all.Skip(skip * take).Take(take))
            };
        }

        private static object Registering(string folder, string action, JObject certificate)
        {
            var cnpj = (string)certificate["CnpjOrCpf"];
            var certificates = Read(folder, "certificates");
            var registered = certificates.FirstOrDefault(c => (string)c["CnpjOrCpf"] == cnpj);
            if (action == "update" && registered == null)
                return Answer(false, "Certificado não cadastrado: " + cnpj);
            if (action != "add" && action != "update")
                return Answer(false, "Ação desconhecida: " + action);

            try
            {
                var encryptedPassword = (string)certificate["Config"]?["Password"];
                var password = string.IsNullOrEmpty(encryptedPassword) ? string.Empty : Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedPassword)));
                new X509Certificate2(Decrypt(Convert.FromBase64String((string)certificate["FileBytes"])), password).Dispose();
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentException)
            {
                return Answer(false, "Certificado ou senha inválidos: " + ex.Message);
            }

            certificate["DtCreated"] = registered?["DtCreated"] ?? new JValue(DateTime.UtcNow);
            registered?.Remove();
            certificates.Add(certificate);
            Write(folder, "certificates", certificates);

            var companies = Read(folder, "companies");
            if (!companies.Any(c => (string)c[1] == cnpj))
            {
                companies.Add(new JArray((string)certificate["Name"], cnpj));
                Write(folder, "companies", companies);
            }
            return Answer(true, string.Empty);
        }

        private static object DeletingCertificate(string folder, string cnpj)
        {
            var certificates = Read(folder, "certificates");
            var registered = certificates.FirstOrDefault(c => (string)c["CnpjOrCpf"] == cnpj);
            if (registered == null)
                return Answer(false, "Certificado não cadastrado: " + cnpj);

            registered.Remove();
            Write(folder, "certificates", certificates);
            var companies = Read(folder, "companies");
            foreach (var company in companies.Where(c => (string)c[1] == cnpj).ToList())
                company.Remove();
            Write(folder, "companies", companies);
            return Answer(true, string.Empty);
        }

        private static object DeletingKey(string folder, string xmlKey)
        {
            var pending = Read(folder, "pending");
            var entry = pending.FirstOrDefault(p => (string)p["XmlKey"] == xmlKey);
            if (entry == null)
                return Answer(false, "Chave não está na fila: " + xmlKey);
            if ((int)entry["DownloadType"] == 0)
                return Answer(false, "Somente chaves adicionadas de forma avulsa podem ser excluídas: " + xmlKey);

            entry.Remove();
            Write(folder, "pending", pending);
            return Answer(true, string.Empty);
        }

        /// <summary>The queue in order of arrival, without the keys already in the cloud (which leave it).</summary>
        private static IEnumerable<JToken> Pending(string folder, string cnpj)
        {
            var pending = Read(folder, "pending");
            var cloudKeys = new Dictionary<EnumXmlType, HashSet<string>>();
            var done = pending.Where(p =>
            {
                var type = (EnumXmlType)(int)p["XmlType"];
                if (!cloudKeys.ContainsKey(type))
                    cloudKeys[type] = new HashSet<string>(Cloud(cnpj, type).Select(d => Text(d, "XmlKey")));
                return cloudKeys[type].Contains((string)p["XmlKey"]);
            }).ToList();
            if (done.Count > 0)
            {
                done.ForEach(p => p.Remove());
                Write(folder, "pending", pending);
            }
            return pending.OrderBy(p => (DateTime)p["DtOfAdd"]);
        }

        /// <summary>The client's cloud XML of the type naming a company under control, newest upload first.</summary>
        private static IEnumerable<JToken> Downloaded(string folder, string cnpj, EnumXmlType type)
        {
            var control = new HashSet<string>(Read(folder, "companies").Select(c => (string)c[1]));
            return Cloud(cnpj, type)
                .Where(d => new[] { "CnpjEmit", "CnpjDest", "CnpjRem", "CnpjTom" }.Any(role => control.Contains(Text(d, role))))
                .OrderByDescending(d => d["UploadDate"].ToUniversalTime())
                .Select(d => JObject.FromObject(new
                {
                    XmlKey = Text(d, "XmlKey"),
                    XmlType = (int)type,
                    DtOfAdd = d["UploadDate"].ToUniversalTime(),
                    DtOfDownload = d["UploadDate"].ToUniversalTime(),
                    Info = new
                    {
                        NumNFe = d.GetValue("NumNFe", 0).ToInt32(),
                        RzEmit = Text(d, "CompanyNameEmit"),
                        CnpjEmit = Text(d, "CnpjEmit"),
                        RzDest = Text(d, "CompanyNameDest"),
                        CnpjDest = Text(d, "CnpjDest"),
                        ValorNFe = d.GetValue("Value", 0.0).ToDouble(),
                        DtEmissionNFe = d.GetValue("EmissionDate", DateTime.MinValue).ToUniversalTime()
                    }
                }));
        }

        private static IEnumerable<BsonDocument> Cloud(string cnpj, EnumXmlType type)
        {
            return new MongoDBV2 { UrlMongoDb = Setting("UrlMongoDb", "mongodb://127.0.0.1:27017") }.AsQueryable<BsonDocument>(cnpj, type).ToList();
        }

        private static string Text(BsonDocument document, string name)
        {
            var value = document.GetValue(name, BsonNull.Value);
            return value.IsString ? value.AsString : null;
        }

        /// <summary>The other end of the program's Utilities.Encrypt.Encryption: the IV, then AES-256 under the shared key.</summary>
        private static byte[] Decrypt(byte[] bytes)
        {
            using (var derive = new Rfc2898DeriveBytes(Setting("HubEncryptionKey", "cofre-hub-stand-in"), Encoding.UTF8.GetBytes("Utilities.Encrypt.Encryption"), 10000))
            using (var aes = Aes.Create())
            {
                aes.Key = derive.GetBytes(32);
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length);
            }
        }
    }
}
