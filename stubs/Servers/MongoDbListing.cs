// Stand-in for the vendor's listing web service (/AWS/MongoDB.asmx, the "MongoDB" service), called by
// the tray program (002 AWSFactory.AWS.MongoDB: the Files screen's XML tabs, the Hub's automatic
// download). It lists what the upload stored, through the project's own code: 004 MongoDBV2 on the
// MongoDB replacement at the setting UrlMongoDb. The session must be one the SignIn stand-in gave,
// for the CNPJ asked (a SOAP fault "LoginError" otherwise). The screens' orders (year or CNPJ first,
// by issuer or by recipient) are MongoDBV2's orders by issuer (NfeEmitNfeRem) or by recipient
// (NfeEmitNfeDest). S3 keys are answered without the "Cofre/" prefix, which 001's S3Files adds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using MongoDB.Driver.Builders;
using MongoDBHelper;
using XmlLib;

namespace Servers
{
    public class MongoDbListing : StandIn
    {
        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.EndsWith("/AWS/MongoDB.asmx", StringComparison.OrdinalIgnoreCase)) return false;

            var request = SoapRequest.Read(context);
            var cnpj = Value(request, "cnpjClient");
            if (cnpj == null || SignIn.SessionCnpj(Value(request, "sessionGuid")) != cnpj)
            {
                Reply(context, Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>LoginError</faultstring></soap:Fault>"), status: 500);
                return true;
            }

            var mongo = new MongoDBV2 { UrlMongoDb = Setting("UrlMongoDb", "mongodb://127.0.0.1:27017") };
            var type = (EnumXmlType)Enum.Parse(typeof(EnumXmlType), Value(request, "typeXml"));
            switch (request.Operation)
            {
                case "ObjectList":
                    var values = mongo.ObjectList(cnpj, Value(request, "year"), Value(request, "month"), Value(request, "cnpjEmit"), Value(request, "cnpjDest"),
                        Value(request, "cnpjSearch"), Value(request, "attrName"), Order(Value(request, "enumTypeXML")), type,
                        bool.Parse(Value(request, "enableTruncated")), Value(request, "marker"), out var nextMarker);
                    Answer(context, request, Strings(values), "nextMarker", nextMarker);
                    break;
                case "QueringDbAll":
                    var order = Order(Value(request, "xmlOrder"));
                    var arguments = new object[] { cnpj, Value(request, "cnpjDest"), Value(request, "cnpjEmit"), Value(request, "month"), Value(request, "year"), false,
                        bool.Parse(Value(request, "moreResults")), order, type, Value(request, "nextToken"), null, bool.Parse(Value(request, "isQuerySearch")), Value(request, "querySearch") };
                    var documents = (System.Collections.IEnumerable)typeof(MongoDBV2).GetMethods()
                        .Single(m => m.Name == "QueringDbAll" && m.GetParameters().Length == 13)
                        .MakeGenericMethod(DocumentClass(type)).Invoke(mongo, arguments);
                    var element = type == EnumXmlType.CTe || type == EnumXmlType.CFe ? type.ToString() : "NFe";
                    var items = new StringBuilder();
                    foreach (var document in documents)
                        items.Append(Document(element, document));
                    Answer(context, request, items.ToString(), "truncated", XmlConvert.ToString((bool)arguments[5]), "nextTokenReturn", (string)arguments[10], "ArrayOf" + element);
                    break;
                case "MountingTheMongoDBPath":
                    mongo.MountingTheMongoDBPath(cnpj, out var paths, Value(request, "currentCNPJdest"), Value(request, "currentCNPJemit"), Value(request, "currentMonth"),
                        Value(request, "currentYear"), Value(request, "currentSelectIndex"), out var truncated, Order(Value(request, "enumXMLorder")),
                        Order(Value(request, "enumXMLDownloadOrder")), type, bool.Parse(Value(request, "saveNumNf")));
                    Answer(context, request, Strings(paths.Select(p => p.Key + "|" + p.Value)), "truncatedXML", XmlConvert.ToString(truncated));
                    break;
                case "ListS3Path":
                    var cnpjEmit = Value(request, "cnpjEmitForeign") ?? Value(request, "cnpjEmitLocal");
                    var month = Value(request, "month");
                    var year = Value(request, "year");
                    var dayFrom = int.Parse(Value(request, "dayFrom"));
                    var dayTo = int.Parse(Value(request, "dayTo"));
                    var downloadEvents = bool.Parse(Value(request, "downloadEvents"));
                    var listed = type == EnumXmlType.CTe
                        ? mongo.XmlCTeFormatingS3PathConcurrentDic(cnpj, Value(request, "cnpjTomForeign"), cnpjEmit, null, Value(request, "cnpjTomLocal"), month, year, dayFrom, dayTo, out _, false, EnumXMLOrderTypes.AllTheSame, type, downloadEvents, false)
                        : mongo.XmlFormatingS3PathConcurrentDic(cnpj, Value(request, "cnpjTomForeign"), cnpjEmit, month, year, dayFrom, dayTo, out _, false, EnumXMLOrderTypes.AllTheSame, type, downloadEvents, false);
                    Answer(context, request, Strings(Page(request, listed.Select(p => p[1]))));
                    break;
                case "ListS3PathAutomaticV3":
                    var since = XmlConvert.ToDateTime(Value(request, "uploadedSince"), XmlDateTimeSerializationMode.RoundtripKind);
                    var keys = new List<string>();
                    var newest = DateTime.MinValue;
                    foreach (IXmlMongoDB document in (System.Collections.IEnumerable)typeof(MongoDBV2).GetMethods()
                        .Single(m => m.Name == "QueringDbAll" && m.GetParameters().Length == 5)
                        .MakeGenericMethod(DocumentClass(type))
                        .Invoke(mongo, new object[] { cnpj, type, int.Parse(Value(request, "skip")), int.Parse(Value(request, "take")), Query.GTE("UploadDate", since) }))
                    {
                        newest = document.UploadDate > newest ? document.UploadDate : newest;
                        if (bool.Parse(Value(request, "downloadEvents")) && document.Events != null)
                            keys.AddRange(document.Events.Where(e => !string.IsNullOrEmpty(e)).Select(e => mongo.XmlS3PathEvents(document, e)));
                        keys.Add(mongo.XmlS3Path(cnpj, document.CnpjEmit, document.CnpjDest, document.YearEmission, document.MonthEmission, document.DayEmission,
                            type == EnumXmlType.CTe ? document.InfCTeID : document.XmlKey, type).Replace("//", "/"));
                    }
                    // A page with keys starts with the newest upload time among them (the client's next "since").
                    if (keys.Count > 0)
                        keys.Insert(0, newest.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                    Answer(context, request, Strings(keys));
                    break;
                default:
                    Reply(context, "unknown operation " + request.Operation, "text/plain", 500);
                    break;
            }
            return true;
        }

        /// <summary>A parameter's value; null when the client sent none (a null string).</summary>
        private static string Value(SoapRequest request, string name)
        {
            return request.Values.TryGetValue(name, out var value) ? value : null;
        }

        private static EnumXMLOrderTypes Order(string name)
        {
            var order = (EnumXMLOrderTypes)Enum.Parse(typeof(EnumXMLOrderTypes), name);
            if (order == EnumXMLOrderTypes.YearDestCNPJ || order == EnumXMLOrderTypes.NFeDestCNPJ)
                return EnumXMLOrderTypes.NfeEmitNfeDest;
            if (order == EnumXMLOrderTypes.YearEmitCNPJ || order == EnumXMLOrderTypes.NFeEmitCNPJ)
                return EnumXMLOrderTypes.NfeEmitNfeRem;
            return order;
        }

        /// <summary>The class the documents of a kind are stored as.</summary>
        private static Type DocumentClass(EnumXmlType type)
        {
            switch (type)
            {
                case EnumXmlType.CTe: return typeof(XmlLib.CTe.CTe);
                case EnumXmlType.CFe: return typeof(XmlLib.CFe.CFe);
                case EnumXmlType.NFSe: return typeof(XmlLib.NFSe.NFSe);
                default: return typeof(XmlLib.NFe.NFe);
            }
        }

        private static IEnumerable<string> Page(SoapRequest request, IEnumerable<string> keys)
        {
            return keys.Skip(int.Parse(Value(request, "skip"))).Take(int.Parse(Value(request, "take")));
        }

        private static string Strings(IEnumerable<string> values)
        {
            return string.Concat(values.Select(v => "<string>" + SecurityElement.Escape(v) + "</string>"));
        }

        /// <summary>
        /// A stored document as the client's generated class reads it: its text, number, date and
        /// list-of-text properties (others, as enums, are left out).
        /// </summary>
        private static string Document(string element, object document)
        {
            var xml = new StringBuilder("<" + element + ">");
            foreach (var property in document.GetType().GetProperties())
            {
                var value = property.GetValue(document);
                string text = null;
                if (value is string s)
                    text = SecurityElement.Escape(s);
                else if (value is DateTime date)
                    text = XmlConvert.ToString(date, XmlDateTimeSerializationMode.RoundtripKind);
                else if (value is int || value is long || value is double)
                    text = Convert.ToString(value, CultureInfo.InvariantCulture);
                else if (value is string[] list)
                    text = Strings(list.Where(i => i != null));
                if (text != null)
                    xml.Append("<" + property.Name + ">" + text + "</" + property.Name + ">");
            }
            return xml.Append("</" + element + ">").ToString();
        }

        /// <summary>
        /// The operation's answer: its result (of the given xsi:type when the result is declared an
        /// object), then its out parameters as name, value pairs.
        /// </summary>
        private static void Answer(HttpListenerContext context, SoapRequest request, string result, params string[] outs)
        {
            var type = outs.Length % 2 == 1 ? " xsi:type=\"" + outs[outs.Length - 1] + "\"" : string.Empty;
            var body = new StringBuilder("<" + request.Operation + "Response xmlns=\"http://tempuri.org/\">");
            body.Append("<" + request.Operation + "Result" + type + ">" + result + "</" + request.Operation + "Result>");
            for (int i = 0; i + 1 < outs.Length; i += 2)
                body.Append("<" + outs[i] + ">" + SecurityElement.Escape(outs[i + 1] ?? string.Empty) + "</" + outs[i] + ">");
            body.Append("</" + request.Operation + "Response>");
            Reply(context, Envelope(body.ToString()));
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                "<soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }
    }
}
