// Stand-in for the NF-e emitter's credential API that Logic's PrinetecAuthKey calls
// (POST {PrinetecAuthKey.Server}/credencial?token=…, JSON {Pkey, Id, Password, Type}). It keeps a
// credential store in memory: "create" stores the e-mail and password under a new key (201, the key as a
// JSON string), "update" and "delete" act on a stored key (200 with the key, 404 when unknown). Only the
// authorization "Basic {key}" of its setting PrinetecAuthKey is accepted (401 otherwise).
using System;
using System.Collections.Concurrent;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public class Prinetec : StandIn
    {
        private static readonly ConcurrentDictionary<string, string[]> Credentials = new ConcurrentDictionary<string, string[]>();

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/credencial", StringComparison.OrdinalIgnoreCase) || context.Request.HttpMethod != "POST")
                return false;

            if (context.Request.Headers["Authorization"] != "Basic " + Setting("PrinetecAuthKey", "local-prinetec-key"))
            {
                Reply(context, "unauthorized", "text/plain", 401);
                return true;
            }

            var request = JObject.Parse(ReadBody(context));
            var key = (string)request["Pkey"];
            var credential = new[] { (string)request["Id"], (string)request["Password"] };
            switch ((string)request["Type"])
            {
                case "create":
                    key = Guid.NewGuid().ToString("N");
                    Credentials[key] = credential;
                    Reply(context, JsonConvert.SerializeObject(key), "application/json", 201);
                    break;
                case "update":
                    if (key == null || !Credentials.ContainsKey(key))
                        Reply(context, "unknown key", "text/plain", 404);
                    else
                    {
                        Credentials[key] = credential;
                        Reply(context, JsonConvert.SerializeObject(key), "application/json");
                    }
                    break;
                case "delete":
                    if (key == null || !Credentials.TryRemove(key, out credential))
                        Reply(context, "unknown key", "text/plain", 404);
                    else
                        Reply(context, JsonConvert.SerializeObject(key), "application/json");
                    break;
                default:
                    Reply(context, "unknown type", "text/plain", 400);
                    break;
            }
            return true;
        }
    }
}
