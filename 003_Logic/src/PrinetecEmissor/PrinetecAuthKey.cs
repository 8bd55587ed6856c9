/*
 * Registers, updates or deletes a credential for an email on a remote emission service. The server
 * address and Basic authorization key come from settings when the object is built. A request names
 * the action, uses the email as ID with a password derived from it, and is posted as JSON. The
 * call blocks until the response arrives and returns its body, or an empty string.
 */
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Utils;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Logic.PrinetecEmissor
{
    public class PrinetecAuthKey
    {
        private readonly ISettingService _settingService = IoC.Resolve<ISettingService>();

        private readonly string _prinetecServer;
        private readonly string _prinetecIxvetecAuthKey;

        public PrinetecAuthKey()
        {
            _prinetecServer = _settingService.GetSettingValue("PrinetecAuthKey.Server", "https://apiemissor.example/api");
            _prinetecIxvetecAuthKey = _settingService.GetSettingValue("PrinetecAuthKey.Ixvetec.AuthKey", "YOUR_AUTH_KEY");
        }

        public string MakingRequest(EnumActionPrinetecAuthKey action, string email, string token)
        {
            var password = PasswordForPrinetec(email);
            var PrinetecAuthKeyRequest = new PrinetecAuthKeyRequest();
            // The action's enum name, lowercased, becomes the request type.
            PrinetecAuthKeyRequest.Type = action.ToString().ToLower();
            PrinetecAuthKeyRequest.Id = email;
            PrinetecAuthKeyRequest.Password = password;
            if (action == EnumActionPrinetecAuthKey.Delete || action == EnumActionPrinetecAuthKey.Update)
                PrinetecAuthKeyRequest.Pkey = token.Replace("\"", string.Empty);

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", _prinetecIxvetecAuthKey);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // A fresh GUID is added to the query on each call.
                var progysServer = $"{_prinetecServer}/credencial?token={Guid.NewGuid()}";
                var request = new StringContent(JsonConvert.SerializeObject(PrinetecAuthKeyRequest));
                request.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var result = client.PostAsync(string.Format(progysServer), request).Result;
                // Only 200 and 201 return the body; any other status, or a failure while reading,
                // gives an empty string.
                if (result.StatusCode == HttpStatusCode.Created || result.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        using (var responseStream = result.Content.ReadAsStreamAsync().Result)
                        using (var responseReader = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            return responseReader.ReadToEnd();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }

            return string.Empty;
        }

        public string PasswordForPrinetec(string email)
        {
            // Uses the first five characters of the email, so an email shorter than five
            // characters throws.
            return Common.ConvertToBase64(email.Substring(0, 5));
        }
    }

    /// <summary>
    /// The JSON body sent by MakingRequest; property names are serialized as written.
    /// </summary>
    public class PrinetecAuthKeyRequest
    {
        public string Pkey { get; set; }
        public string Id { get; set; }
        public string Password { get; set; }
        public string Type { get; set; }
    }
}
