using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using HubData.Data.Enums;
using HubData.Data.General;
using HubData.Data.Json;
using Newtonsoft.Json;

namespace CofreWinForm.Hub.Helper
{
    /// <summary>
    /// Client of the Hub REST API at the "UrlHubApi" setting, signed in with the session of the
    /// program (sessionguid header). The list readers throw when the call fails; the JsonReturn
    /// calls answer the failure with Success false and its message.
    /// </summary>
    public static class HubApi
    {
        private static string UrlHubApi => ConfigurationManager.AppSettings["UrlHubApi"];

        /// <summary>
        /// The CNPJs of the registered certificates, from the skip-th on.
        /// </summary>
        public static List<string> GetListCnpjCertificate(int skip)
        {
            return JsonConvert.DeserializeObject<List<string>>(Calling("GET", $"certificates/cnpjs?skip={skip}"));
        }

        /// <summary>
        /// The companies under control: [0] name, [1] CNPJ.
        /// </summary>
        public static List<string[]> GetListCompanyControle()
        {
            return JsonConvert.DeserializeObject<List<string[]>>(Calling("GET", "companies"));
        }

        /// <summary>
        /// "add" registers the certificate (or replaces the one of its CNPJ); "update" changes one
        /// already registered.
        /// </summary>
        public static JsonReturn UpInsertCertificate(Certificates certificate, string action)
        {
            return CallingJsonReturn("POST", "certificates/" + action, JsonConvert.SerializeObject(certificate));
        }

        /// <summary>
        /// Skip counts pages of take items, as the list calls below.
        /// </summary>
        public static JsonReturn ListCertificates(int skip, int take)
        {
            return CallingJsonReturn("GET", $"certificates?skip={skip}&take={take}");
        }

        public static JsonReturn ListXmlDownload(int skip, int take, EnumXmlType xmlType)
        {
            return CallingJsonReturn("GET", $"xmls/downloaded?skip={skip}&take={take}&type={xmlType}");
        }

        public static JsonReturn ListXmlsPending(int skip, int take)
        {
            return CallingJsonReturn("GET", $"xmls/pending?skip={skip}&take={take}");
        }

        public static JsonReturn DeletedCertificate(string cnpj)
        {
            return CallingJsonReturn("DELETE", "certificates/" + Uri.EscapeDataString(cnpj));
        }

        public static JsonReturn DeletedXmlKey(string xmlKey)
        {
            return CallingJsonReturn("DELETE", "xmls/pending/" + Uri.EscapeDataString(xmlKey));
        }

        private static JsonReturn CallingJsonReturn(string method, string path, string json = null)
        {
            try
            {
                return JsonConvert.DeserializeObject<JsonReturn>(Calling(method, path, json));
            }
            catch (Exception ex)
            {
                return new JsonReturn { Success = false, Message = ex.Message };
            }
        }

        private static string Calling(string method, string path, string json = null)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers["sessionguid"] = CofreWinForm.Data.info.MyInformation.sessionGuid;
                var url = UrlHubApi.TrimEnd('/') + "/" + path;
                if (method == "GET")
                    return client.DownloadString(url);

                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(url, method, json ?? string.Empty);
            }
        }
    }
}
