// Stand-in servers: one console program on HttpListener that replaces the outside web services the
// project calls (see the top of each file for the service it replaces). Every class derived from
// StandIn is started; the first whose Handle answers true serves the request.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers
{
    public abstract class StandIn
    {
        /// <summary>Answers the request and returns true, or returns false when the path is not its own.</summary>
        public abstract bool Handle(HttpListenerContext context, string path);

        /// <summary>Folder where a stand-in keeps what it stores (setting StandInData).</summary>
        public static string DataFolder
        {
            get
            {
                string folder = Setting("StandInData", Path.Combine(Path.GetTempPath(), "cofre-standins"));
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable("STANDIN_" + name) ?? ConfigurationManager.AppSettings[name] ?? defaultValue;
        }

        public static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static void Reply(HttpListenerContext context, string body, string contentType = "text/xml; charset=utf-8", int status = 200)
        {
            Reply(context, Encoding.UTF8.GetBytes(body ?? string.Empty), contentType, status);
        }

        public static void Reply(HttpListenerContext context, byte[] body, string contentType, int status = 200)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : StandIn.Setting("Prefix", "http://127.0.0.1:8089/");
            var standIns = typeof(StandIn).Assembly.GetTypes()
                .Where(t => typeof(StandIn).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (StandIn)Activator.CreateInstance(t)).ToList();

            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Stand-in servers listening on " + prefix + " (" + string.Join(", ", standIns.Select(s => s.GetType().Name)) + ")");

            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context, standIns));
            }
            return 0;
        }

        private static void Serve(HttpListenerContext context, List<StandIn> standIns)
        {
            string path = context.Request.Url.AbsolutePath;
            try
            {
                if (!standIns.Any(s => s.Handle(context, path)))
                {
                    StandIn.Reply(context, "no stand-in for " + path, "text/plain", 404);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(path + ": " + ex);
                try { StandIn.Reply(context, ex.Message, "text/plain", 500); } catch (Exception) { }
            }
        }
    }
}
