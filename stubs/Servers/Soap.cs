// SOAP 1.1 document/literal envelopes for the stand-ins that replace the vendor's .asmx web services
// (SignIn, SendXml): reads the operation and its parameters from a request, writes the answer the
// way an .asmx service does (namespace http://tempuri.org/).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace Servers
{
    public class SoapRequest
    {
        public string Operation { get; private set; }

        /// <summary>Parameter values by name; an array parameter gives its items in Items.</summary>
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        public Dictionary<string, List<string>> Items { get; } = new Dictionary<string, List<string>>();

        public static SoapRequest Read(HttpListenerContext context)
        {
            var body = XDocument.Parse(StandIn.ReadBody(context)).Root.Elements().First(e => e.Name.LocalName == "Body");
            var operation = body.Elements().First();
            var request = new SoapRequest { Operation = operation.Name.LocalName };
            foreach (var parameter in operation.Elements())
            {
                request.Values[parameter.Name.LocalName] = parameter.Value;
                request.Items[parameter.Name.LocalName] = parameter.Elements().Select(i => i.Value).ToList();
            }
            return request;
        }

        public void Answer(HttpListenerContext context, string result)
        {
            Reply(context, SecurityElement.Escape(result ?? string.Empty));
        }

        public void Answer(HttpListenerContext context, IEnumerable<string> result)
        {
            var items = new StringBuilder();
            foreach (var item in result)
            {
                items.Append(item == null ? "<string xsi:nil=\"true\" />" : "<string>" + SecurityElement.Escape(item) + "</string>");
            }
            Reply(context, items.ToString());
        }

        private void Reply(HttpListenerContext context, string resultContent)
        {
            StandIn.Reply(context,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                "<soap:Body><" + Operation + "Response xmlns=\"http://tempuri.org/\"><" + Operation + "Result>" + resultContent +
                "</" + Operation + "Result></" + Operation + "Response></soap:Body></soap:Envelope>");
        }
    }
}
