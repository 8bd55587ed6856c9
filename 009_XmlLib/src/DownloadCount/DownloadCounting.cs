/*
 * Posts one form to UrlApi plus /downloadcenter/downloadcount.ashx for each successful download.
 * It uses the same proxy and credential setting as FazendaNFeService, sends flags as "1" or "0"
 * and numbers as text. Nothing is caught, so a failed request throws to the caller.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Net;

namespace XmlLib.DownloadCount
{
    /// <summary>
    /// Reports each downloaded document to the company API (setting UrlApi), which keeps the
    /// download count of the account's session.
    /// </summary>
    public static class DownloadCounting
    {
        public static void SuccessCount(string sessionGuid, string cnpj, string xmlKey, int countAttempts, bool isFromFazendaSp, int quantity, bool isNFe = true)
        {
            // A new WebClient is created per call and disposed when the post ends.
            using (var client = new WebClient())
            {
                client.Proxy = FazendaNFeService.MyProxy;
                client.UseDefaultCredentials = FazendaNFeService.UseDefaulCredentials;
                client.UploadValues(ConfigurationManager.AppSettings["UrlApi"] + "/downloadcenter/downloadcount.ashx", new NameValueCollection
                {
                    { "session", sessionGuid },
                    { "cnpj", cnpj },
                    { "xmlkey", xmlKey },
                    { "attempts", countAttempts.ToString() },
                    { "fromsp", isFromFazendaSp ? "1" : "0" },
                    { "quantity", quantity.ToString() },
                    { "nfe", isNFe ? "1" : "0" },
                });
            }
        }
    }
}
