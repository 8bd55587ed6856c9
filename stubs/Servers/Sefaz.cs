// Shared parts of the SEFAZ stand-ins (NFeDistribuicaoDFe, CTeDistribuicaoDFe, RecepcaoEvento):
// SOAP 1.2 messages, the folder of XML documents that plays SEFAZ's database (setting
// SefazDocuments: nfeProc, cteProc, procEventoNFe, procEventoCTe files; the events the RecepcaoEvento
// stand-in registers are added under its "eventos" folder), and each CNPJ's distribution log (its
// documents in NSU order, under "nsu"), from which the DistribuicaoDFe answers are computed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Servers
{
    public class SefazLogEntry
    {
        public long Nsu { get; set; }
        public string Schema { get; set; }
        public string File { get; set; }
    }

    public static class Sefaz
    {
        public static readonly XNamespace NFe = "http://www.portalfiscal.inf.br/nfe";
        public static readonly XNamespace CTe = "http://www.portalfiscal.inf.br/cte";
        private static readonly object LogLock = new object();

        public static string DocumentsFolder
        {
            get
            {
                string folder = StandIn.Setting("SefazDocuments", Path.Combine(StandIn.DataFolder, "sefaz"));
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>Every XML document of the folder by its path relative to it, in path order.</summary>
        public static List<KeyValuePair<string, XElement>> Documents()
        {
            string folder = DocumentsFolder;
            return Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new KeyValuePair<string, XElement>(f.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar), XElement.Load(f)))
                .ToList();
        }

        public static XElement Document(string file)
        {
            return XElement.Load(Path.Combine(DocumentsFolder, file));
        }

        /// <summary>
        /// The message element (e.g. distDFeInt) of a SOAP request as sent, in a document of its
        /// own, as SEFAZ reads it (the envelope's namespaces do not enter its signatures).
        /// </summary>
        public static XmlElement Message(HttpListenerContext context, XNamespace ns, string name)
        {
            var request = new XmlDocument { PreserveWhitespace = true };
            request.LoadXml(StandIn.ReadBody(context));
            var message = new XmlDocument { PreserveWhitespace = true };
            message.LoadXml(request.GetElementsByTagName(name, ns.NamespaceName)[0].OuterXml);
            return message.DocumentElement;
        }

        public static void Answer(HttpListenerContext context, XElement body)
        {
            XNamespace soap = "http://www.w3.org/2003/05/soap-envelope";
            StandIn.Reply(context, new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap), new XElement(soap + "Body", body))
                .ToString(SaveOptions.DisableFormatting), "application/soap+xml; charset=utf-8");
        }

        /// <summary>
        /// The CNPJ's distribution log of one service; documents it is now entitled to (schema,
        /// file) and not yet logged are appended with the next NSUs.
        /// </summary>
        public static List<SefazLogEntry> Log(string service, string cnpj, IEnumerable<KeyValuePair<string, string>> entitled)
        {
            string file = Path.Combine(DocumentsFolder, "nsu", cnpj + "." + service + ".txt");
            lock (LogLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var log = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('\t')).Select(p => new SefazLogEntry { Nsu = long.Parse(p[0]), Schema = p[1], File = p[2] }).ToList()
                    : new List<SefazLogEntry>();
                foreach (var item in entitled.Where(e => !log.Any(l => l.Schema == e.Key && l.File == e.Value)).ToList())
                {
                    var entry = new SefazLogEntry { Nsu = log.Count + 1, Schema = item.Key, File = item.Value };
                    log.Add(entry);
                    File.AppendAllText(file, entry.Nsu + "\t" + entry.Schema + "\t" + entry.File + "\n");
                }
                return log;
            }
        }

        /// <summary>
        /// retDistDFeInt for a distNSU (up to 50 documents after ultNSU) or consNSU (that one NSU)
        /// request: cStat 138 with the documents gzip-compressed, or 137 when there is none.
        /// </summary>
        public static XElement Distribute(XNamespace ns, string versao, XElement request, List<SefazLogEntry> log, Func<SefazLogEntry, string> content)
        {
            long maxNsu = log.Count == 0 ? 0 : log.Max(e => e.Nsu);
            List<SefazLogEntry> found;
            long ultNsu;
            var consNsu = request.Element(ns + "consNSU");
            if (consNsu != null)
            {
                ultNsu = long.Parse(consNsu.Element(ns + "NSU").Value);
                found = log.Where(e => e.Nsu == ultNsu).ToList();
            }
            else
            {
                long after = long.Parse(request.Element(ns + "distNSU").Element(ns + "ultNSU").Value);
                found = log.Where(e => e.Nsu > after).OrderBy(e => e.Nsu).Take(50).ToList();
                ultNsu = found.Count > 0 ? found.Last().Nsu : maxNsu;
            }

            return Ret(ns, versao, found.Count > 0 ? "138" : "137", found.Count > 0 ? "Documento localizado" : "Nenhum documento localizado",
                ultNsu, maxNsu, found.Select(e => DocZip(ns, e.Nsu, e.Schema, content(e))));
        }

        public static XElement Ret(XNamespace ns, string versao, string cStat, string xMotivo, long ultNsu, long maxNsu, IEnumerable<XElement> docZips)
        {
            var docs = docZips.ToList();
            return new XElement(ns + "retDistDFeInt", new XAttribute("versao", versao),
                new XElement(ns + "tpAmb", "1"), new XElement(ns + "verAplic", "StandIn"),
                new XElement(ns + "cStat", cStat), new XElement(ns + "xMotivo", xMotivo),
                new XElement(ns + "dhResp", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz")),
                new XElement(ns + "ultNSU", ultNsu.ToString().PadLeft(15, '0')), new XElement(ns + "maxNSU", maxNsu.ToString().PadLeft(15, '0')),
                docs.Count > 0 ? new XElement(ns + "loteDistDFeInt", docs) : null);
        }

        public static XElement DocZip(XNamespace ns, long nsu, string schema, string xml)
        {
            var zipped = new MemoryStream();
            using (var gzip = new GZipStream(zipped, CompressionMode.Compress))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return new XElement(ns + "docZip", new XAttribute("NSU", nsu.ToString().PadLeft(15, '0')), new XAttribute("schema", schema), Convert.ToBase64String(zipped.ToArray()));
        }

        /// <summary>The CNPJ (or CPF) child of an element, e.g. of dest or infEvento.</summary>
        public static string Party(XElement element, XNamespace ns)
        {
            return (string)element?.Element(ns + "CNPJ") ?? (string)element?.Element(ns + "CPF");
        }
    }
}
