// Stand-in for the NFe.io service-invoice API (REST v1), called by 007 Payment.API SystemNfeIo.
// A small working replacement of the company and service-invoice routes: it keeps companies, issues
// service invoices (NFS-e) numbered per company from the issue message, stores them, lists, gets and
// cancels them, e-mails them (an .eml file in the data folder) and renders their XML (ABRASF
// CompNfse layout) and a one-page PDF from the stored data. Reached under /nfeio (the client's
// BaseUrlNfeIo is http://127.0.0.1:<port>/nfeio). Setting NfeIoApiKey, when given, is the only key
// accepted (query api_key=..., as the client sends it, or the Authorization header).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public class NfeIo : StandIn
    {
        private const string Prefix = "/nfeio/v1/";

        private readonly object gate = new object();
        private readonly List<JObject> companies = new List<JObject>();
        private readonly List<JObject> invoices = new List<JObject>();

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Prefix)) return false;
            string[] parts = path.Substring(Prefix.Length).Trim('/').Split('/');
            string method = context.Request.HttpMethod;
            string key = Setting("NfeIoApiKey", null);
            // When the NfeIoApiKey setting is absent, this stub serves every request without any
            // key, unlike the NFe.io API, which always requires a valid account API key.
            if (key != null && context.Request.QueryString["api_key"] != key && context.Request.Headers["Authorization"] != key)
                return Answer(context, 401, Message("API Key da conta não é valida"));
            if (parts[0] != "companies") return Answer(context, 404, Message("Recurso não encontrado"));
            lock (gate)
            {
                if (parts.Length == 1)
                {
                    if (method == "GET") return Answer(context, 200, new JObject { { "companies", new JArray(companies) } });
                    if (method == "POST") return SaveCompany(context, null);
                    return Answer(context, 405, Message("Método não permitido"));
                }
                JObject company = companies.FirstOrDefault(c => (string)c["id"] == parts[1] || Digits(c["federalTaxNumber"]) == parts[1]);
                if (company == null) return Answer(context, 404, Message("Empresa não encontrada"));
                if (parts.Length == 2)
                {
                    if (method == "GET") return Answer(context, 200, new JObject { { "companies", company } });
                    if (method == "PUT") return SaveCompany(context, company);
                    if (method == "DELETE")
                    {
                        companies.Remove(company);
                        return Answer(context, 200, new JObject());
                    }
                }
                else if (parts[2] == "serviceinvoices")
                {
                    if (parts.Length == 3 && method == "GET") return ListInvoices(context, company);
                    if (parts.Length == 3 && method == "POST") return Issue(context, company);
                    JObject invoice = parts.Length > 3 ? invoices.FirstOrDefault(i => (string)i["id"] == parts[3] && (string)i["provider"]["id"] == (string)company["id"]) : null;
                    if (invoice == null) return Answer(context, 404, Message("Nota fiscal não encontrada"));
                    string action = parts.Length > 4 ? parts[4] : string.Empty;
                    if (method == "GET" && action == string.Empty) return Answer(context, 200, invoice);
                    if (method == "DELETE" && action == string.Empty) return Cancel(context, invoice);
                    if (method == "PUT" && action == "sendemail") return SendEmail(context, invoice);
                    if (method == "GET" && action == "xml")
                    {
                        Reply(context, Encoding.UTF8.GetBytes(Xml(invoice).ToString()), "application/xml", 200);
                        return true;
                    }
                    if (method == "GET" && action == "pdf")
                    {
                        Reply(context, Pdf(invoice), "application/pdf", 200);
                        return true;
                    }
                }
                return Answer(context, 404, Message("Recurso não encontrado"));
            }
        }

        private bool SaveCompany(HttpListenerContext context, JObject company)
        {
            JObject body = Body(context);
            if (body == null) return Answer(context, 400, Message("Algum parametro informado não é válido"));
            bool created = company == null;
            if (created)
            {
                if (string.IsNullOrEmpty((string)body["name"]) || Digits(body["federalTaxNumber"]) == null) return Answer(context, 400, Message("Nome e CNPJ são obrigatórios"));
                if (companies.Any(c => Digits(c["federalTaxNumber"]) == Digits(body["federalTaxNumber"]))) return Answer(context, 409, Message("Já existe uma empresa com o CNPJ informado"));
                company = new JObject { { "id", Guid.NewGuid().ToString("N") }, { "environment", "Development" }, { "fiscalStatus", "Active" }, { "createdOn", DateTime.Now } };
                companies.Add(company);
            }
            foreach (JProperty property in body.Properties().Where(p => p.Name != "id")) company[property.Name] = property.Value;
            company["modifiedOn"] = DateTime.Now;
            return Answer(context, created ? 201 : 200, new JObject { { "companies", company } });
        }

        private bool ListInvoices(HttpListenerContext context, JObject company)
        {
            int pageCount = Math.Min(50, Math.Max(1, ToInt(context.Request.QueryString["pageCount"], 50)));
            int page = Math.Max(1, ToInt(context.Request.QueryString["pageIndex"], 1));
            var own = invoices.Where(i => (string)i["provider"]["id"] == (string)company["id"]).Reverse().ToList();
            return Answer(context, 200, new JObject
            {
                { "serviceInvoices", new JArray(own.Skip((page - 1) * pageCount).Take(pageCount)) },
                { "totalResults", own.Count }, { "totalPages", (own.Count + pageCount - 1) / pageCount }, { "page", page }
            });
        }

        // Issues a service invoice from the issue message: next number of the company, check code,
        // withheld amounts and net amount.
        private bool Issue(HttpListenerContext context, JObject company)
        {
            JObject message = Body(context);
            JObject borrower = message?["borrower"] as JObject;
            double amount = message?.Value<double?>("servicesAmount") ?? 0;
            if (borrower == null || string.IsNullOrEmpty((string)borrower["name"]) || string.IsNullOrEmpty((string)message["cityServiceCode"])
                || string.IsNullOrEmpty((string)message["description"]) || amount <= 0)
                return Answer(context, 400, Message("Tomador, código do serviço, descrição e valor dos serviços são obrigatórios"));

            // The invoice is issued here at once, with its number counted locally and its check
            // code cut from the new id. The NFe.io API instead accepts the issue request and
            // processes it asynchronously, so the number and verification code come later from the
            // city hall.
            int number = (company.Value<int?>("rpsNumber") ?? 0) + 1;
            company["rpsNumber"] = number;
            string id = Guid.NewGuid().ToString("N");
            string[] withheld = { "irAmountWithheld", "pisAmountWithheld", "cofinsAmountWithheld", "csllAmountWithheld", "inssAmountWithheld", "issAmountWithheld", "othersAmountWithheld" };
            double amountWithheld = withheld.Sum(w => message.Value<double?>(w) ?? 0);
            double baseTax = amount - (message.Value<double?>("deductionsAmount") ?? 0);
            double issRate = message.Value<double?>("issRate") ?? 0;
            borrower["type"] = Digits(borrower["federalTaxNumber"])?.Length > 11 ? "LegalPerson" : "NaturalPerson";
            var invoice = new JObject
            {
                { "id", id }, { "environment", company["environment"] ?? "Development" }, { "flowStatus", "Issued" },
                { "provider", new JObject { { "id", company["id"] }, { "name", company["name"] }, { "tradeName", company["tradeName"] },
                    { "federalTaxNumber", company["federalTaxNumber"] }, { "municipalTaxNumber", company["municipalTaxNumber"] },
                    { "email", company["email"] }, { "address", company["address"] } } },
                { "borrower", borrower }, { "number", number }, { "checkCode", id.Substring(0, 8).ToUpperInvariant() },
                { "status", "Issued" }, { "rpsType", "Rps" }, { "rpsStatus", "Normal" }, { "taxationType", message["taxationType"] ?? "WithinCity" },
                { "issuedOn", message["issuedOn"] ?? DateTime.Now }, { "rpsSerialNumber", company["rpsSerialNumber"] ?? "IO" }, { "rpsNumber", number },
                { "cityServiceCode", message["cityServiceCode"] }, { "federalServiceCode", message["federalServiceCode"] }, { "description", message["description"] },
                { "servicesAmount", amount }, { "deductionsAmount", message["deductionsAmount"] }, { "baseTaxAmount", baseTax },
                { "issRate", issRate }, { "issTaxAmount", Math.Round(baseTax * issRate, 2) }, { "amountWithheld", amountWithheld },
                { "amountNet", amount - amountWithheld }, { "createdOn", DateTime.Now }, { "modifiedOn", DateTime.Now }
            };
            foreach (string w in withheld) invoice[w] = message[w];
            invoices.Add(invoice);
            return Answer(context, 202, invoice);
        }

        private bool Cancel(HttpListenerContext context, JObject invoice)
        {
            if ((string)invoice["status"] == "Cancelled") return Answer(context, 400, Message("Nota fiscal já cancelada"));
            invoice["status"] = "Cancelled";
            invoice["flowStatus"] = "Cancelled";
            invoice["cancelledOn"] = DateTime.Now;
            invoice["modifiedOn"] = DateTime.Now;
            return Answer(context, 200, new JValue("Cancelled"));
        }

        // Writes the e-mail to the borrower, with the PDF attached, as an .eml file in the data folder.
        private bool SendEmail(HttpListenerContext context, JObject invoice)
        {
            string to = (string)invoice["borrower"]["email"];
            if (string.IsNullOrEmpty(to)) return Answer(context, 400, Message("Tomador sem e-mail"));
            string folder = Path.Combine(DataFolder, "nfeio-mail");
            Directory.CreateDirectory(folder);
            using (var smtp = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = folder })
            using (var mail = new MailMessage((string)invoice["provider"]["email"] ?? "nfse@127.0.0.1", to, "NFS-e " + invoice["number"], Text(invoice)))
            {
                mail.Attachments.Add(new Attachment(new MemoryStream(Pdf(invoice)), "nfse-" + invoice["number"] + ".pdf", "application/pdf"));
                smtp.Send(mail);
            }
            return Answer(context, 200, new JValue(to));
        }

        private static XDocument Xml(JObject invoice)
        {
            XNamespace ns = "http://www.abrasf.org.br/nfse.xsd";
            JToken provider = invoice["provider"], borrower = invoice["borrower"], address = borrower["address"];
            string taxNumber = Digits(borrower["federalTaxNumber"]) ?? string.Empty;
            var nfse = new XElement(ns + "CompNfse",
                new XElement(ns + "Nfse", new XElement(ns + "InfNfse", new XAttribute("Id", (string)invoice["id"]),
                    new XElement(ns + "Numero", (string)invoice["number"]),
                    new XElement(ns + "CodigoVerificacao", (string)invoice["checkCode"]),
                    new XElement(ns + "DataEmissao", Date(invoice["issuedOn"]).ToString("yyyy-MM-ddTHH:mm:ss")),
                    new XElement(ns + "Servico",
                        new XElement(ns + "Valores",
                            new XElement(ns + "ValorServicos", Money(invoice["servicesAmount"])),
                            new XElement(ns + "ValorIss", Money(invoice["issTaxAmount"])),
                            new XElement(ns + "ValorIssRetido", Money(invoice["issAmountWithheld"])),
                            new XElement(ns + "BaseCalculo", Money(invoice["baseTaxAmount"])),
                            new XElement(ns + "ValorLiquidoNfse", Money(invoice["amountNet"]))),
                        new XElement(ns + "CodigoTributacaoMunicipio", (string)invoice["cityServiceCode"]),
                        new XElement(ns + "Discriminacao", (string)invoice["description"])),
                    new XElement(ns + "PrestadorServico",
                        new XElement(ns + "IdentificacaoPrestador",
                            new XElement(ns + "Cnpj", Digits(provider["federalTaxNumber"])),
                            new XElement(ns + "InscricaoMunicipal", (string)provider["municipalTaxNumber"])),
                        new XElement(ns + "RazaoSocial", (string)provider["name"])),
                    new XElement(ns + "TomadorServico",
                        new XElement(ns + "IdentificacaoTomador", new XElement(ns + "CpfCnpj", new XElement(ns + (taxNumber.Length > 11 ? "Cnpj" : "Cpf"), taxNumber))),
                        new XElement(ns + "RazaoSocial", (string)borrower["name"]),
                        new XElement(ns + "Endereco",
                            new XElement(ns + "Endereco", (string)address?["street"]),
                            new XElement(ns + "Numero", (string)address?["number"]),
                            new XElement(ns + "Complemento", (string)address?["additionalInformation"]),
                            new XElement(ns + "Bairro", (string)address?["district"]),
                            new XElement(ns + "CodigoMunicipio", (string)address?["city"]?["code"]),
                            new XElement(ns + "Uf", (string)address?["state"]),
                            new XElement(ns + "Cep", (string)address?["postalCode"])),
                        new XElement(ns + "Contato", new XElement(ns + "Email", (string)borrower["email"]))))));
            if ((string)invoice["status"] == "Cancelled")
                nfse.Add(new XElement(ns + "NfseCancelamento", new XElement(ns + "Confirmacao", new XElement(ns + "DataHora", Date(invoice["cancelledOn"]).ToString("yyyy-MM-ddTHH:mm:ss")))));
            return new XDocument(new XDeclaration("1.0", "utf-8", null), nfse);
        }

        private static string Text(JObject invoice)
        {
            var lines = new List<string>
            {
                "NOTA FISCAL DE SERVIÇOS ELETRÔNICA - NFS-e",
                "Número: " + invoice["number"] + "    Código de verificação: " + invoice["checkCode"],
                "Emissão: " + Date(invoice["issuedOn"]).ToString("dd/MM/yyyy HH:mm"),
                "Prestador: " + invoice["provider"]["name"] + " - CNPJ " + Digits(invoice["provider"]["federalTaxNumber"]),
                "Tomador: " + invoice["borrower"]["name"] + " - CPF/CNPJ " + Digits(invoice["borrower"]["federalTaxNumber"]),
                "E-mail: " + invoice["borrower"]["email"],
                "Código do serviço: " + invoice["cityServiceCode"],
                "Discriminação: " + invoice["description"],
                "Valor dos serviços: R$ " + Money(invoice["servicesAmount"]),
                "ISS retido: R$ " + Money(invoice["issAmountWithheld"]),
                "Valor líquido: R$ " + Money(invoice["amountNet"])
            };
            if ((string)invoice["status"] == "Cancelled") lines.Add("CANCELADA em " + Date(invoice["cancelledOn"]).ToString("dd/MM/yyyy HH:mm"));
            return string.Join("\n", lines);
        }

        // One A4 page of Helvetica text (WinAnsiEncoding) with the invoice's data.
        private static byte[] Pdf(JObject invoice)
        {
            var content = new StringBuilder("BT /F1 11 Tf 14 TL 50 800 Td\n");
            foreach (string line in Text(invoice).Split('\n'))
                for (int start = 0; start < line.Length; start += 90)
                    content.Append('(').Append(line.Substring(start, Math.Min(90, line.Length - start)).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            content.Append("ET");
            byte[] stream = content.ToString().Select(c => c < 256 ? (byte)c : (byte)'?').ToArray();
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + stream.Length + " >>\nstream\n"
            };
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            Action<string> write = text => { byte[] bytes = Encoding.ASCII.GetBytes(text); pdf.Write(bytes, 0, bytes.Length); };
            write("%PDF-1.4\n");
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Position);
                write((i + 1) + " 0 obj\n" + objects[i]);
                if (i == objects.Length - 1)
                {
                    pdf.Write(stream, 0, stream.Length);
                    write("\nendstream");
                }
                write("\nendobj\n");
            }
            long xref = pdf.Position;
            write("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("0000000000") + " 00000 n \n")));
            write("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }

        private static string Digits(JToken taxNumber)
        {
            if (taxNumber == null || taxNumber.Type == JTokenType.Null) return null;
            string digits = taxNumber.Type == JTokenType.String ? new string(((string)taxNumber).Where(char.IsDigit).ToArray()) : ((decimal)taxNumber).ToString("0", CultureInfo.InvariantCulture);
            return digits.Length == 0 ? null : digits.PadLeft(digits.Length > 11 ? 14 : 11, '0');
        }

        private static string Money(JToken value)
        {
            return (value == null || value.Type == JTokenType.Null ? 0m : (decimal)value).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static DateTime Date(JToken value)
        {
            return value.Type == JTokenType.Date ? (DateTime)value : DateTime.Parse((string)value, CultureInfo.InvariantCulture);
        }

        private static JObject Body(HttpListenerContext context)
        {
            try
            {
                return JObject.Parse(ReadBody(context));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static JObject Message(string message)
        {
            return new JObject { { "message", message } };
        }

        private static bool Answer(HttpListenerContext context, int status, JToken body)
        {
            Reply(context, body.ToString(Formatting.None), "application/json; charset=utf-8", status);
            return true;
        }

        private static int ToInt(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
