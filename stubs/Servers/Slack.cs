// Stand-in for Slack's incoming webhooks (Logic's PlanService posts contract news to the setting
// Slack.Webhook.Contracts): POST /slack/{hook} with JSON {"text": …} answers "ok", as Slack does, and
// keeps the message in slack-{hook}.txt under the stand-ins' data folder (one text a line); GET on the
// same address lists the messages kept.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public class Slack : StandIn
    {
        private static readonly object Sync = new object();

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith("/slack/", StringComparison.OrdinalIgnoreCase))
                return false;

            var hook = new string(path.Substring(7).Where(char.IsLetterOrDigit).ToArray());
            var file = Path.Combine(DataFolder, "slack-" + hook + ".txt");
            lock (Sync)
            {
                if (context.Request.HttpMethod == "GET")
                {
                    Reply(context, File.Exists(file) ? File.ReadAllText(file) : string.Empty, "text/plain; charset=utf-8");
                    return true;
                }

                var text = (string)JObject.Parse(ReadBody(context))["text"];
                if (string.IsNullOrEmpty(text))
                {
                    Reply(context, "no_text", "text/plain", 400);
                    return true;
                }
                File.AppendAllText(file, text.Replace("\n", " ") + Environment.NewLine);
            }
            Reply(context, "ok", "text/plain");
            return true;
        }
    }
}
