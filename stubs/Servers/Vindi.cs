// Stand-in for the Vindi billing API (REST /api/v1), called by 007 Payment.API SystemPaymentVindi.
// A plain billing stand-in: customers, plans, products, subscriptions with their product items,
// bills with their charges, invoices, discounts, issues, payment profiles, transactions, usages,
// messages and movements are kept in memory. Nothing is ever paid here: every bill and charge stays
// "pending" unless a test marks it paid through the stand-in-only route POST /vindi/test/bills/{id}/pay.
// The catalog that is kept in Vindi's own dashboard (products, plans) can be seeded through the
// stand-in-only route POST /vindi/test/{resource}, which stores the posted object as it is.
// Reached under /vindi (the client's BaseUrl is http://127.0.0.1:<port>/vindi). Setting VindiApiKey,
// when given, is the only API key accepted (HTTP Basic user name). Each API key is an account of its
// own (a branch's Vindi account): what is created through the API is seen only with its key; the
// seeded catalog is seen by every account, and the stand-in-only routes reach every account.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Handle serves every request under one lock. It first clears account and answers the two test
    /// routes. It then checks the Basic key, sets account from it and dispatches
    /// /api/v1/{resource}[/{id}[/{action}]] to List, Create, Update, Delete or Action by path
    /// length and HTTP method. All resources share one counter, lastId, so an id is unique across
    /// resources, and owners maps each id to the account that created it; Find and Visible hide
    /// other accounts' objects. Objects are stored flat with only id references, and Render copies
    /// them and embeds related objects each time they are read.
    /// </summary>
    public class Vindi : StandIn
    {
        private const string Prefix = "/vindi/";

        // JSON key of one object of each resource (the list key is the resource name).
        private static readonly Dictionary<string, string> Singular = new Dictionary<string, string>
        {
            { "customers", "customer" }, { "plans", "plan" }, { "products", "product" }, { "product_items", "product_item" },
            { "subscriptions", "subscription" }, { "bills", "bill" }, { "charges", "charge" }, { "invoices", "invoice" },
            { "discounts", "discount" }, { "issues", "issue" }, { "payment_profiles", "payment_profile" },
            { "transactions", "transaction" }, { "usages", "usage" }, { "messages", "message" }, { "movements", "movement" },
            { "periods", "period" }, { "import_batches", "import_batch" }, { "bill_items", "bill_item" }, { "payment_methods", "payment_method" }
        };

        private readonly object gate = new object();
        private readonly Dictionary<string, SortedDictionary<int, JObject>> store = Singular.Keys.ToDictionary(k => k, k => new SortedDictionary<int, JObject>());
        private int lastId;
        private readonly Dictionary<int, string> owners = new Dictionary<int, string>();
        private string account;

        public override bool Handle(HttpListenerContext context, string path)
        {
            if (!path.StartsWith(Prefix)) return false;
            string[] parts = path.Substring(Prefix.Length).Trim('/').Split('/');
            string method = context.Request.HttpMethod;
            lock (gate)
            {
                account = null;
                if (parts.Length == 4 && parts[0] == "test" && parts[1] == "bills" && parts[3] == "pay" && method == "POST")
                {
                    JObject bill = Find("bills", parts[2]);
                    if (bill == null) return NotFound(context, "bill");
                    Pay(bill);
                    return Answer(context, 200, new JObject { { "bill", Render("bills", bill) } });
                }
                if (parts.Length == 2 && parts[0] == "test" && store.ContainsKey(parts[1]) && method == "POST")
                {
                    JObject seeded = Body(context);
                    if (seeded == null) return Answer(context, 400, Errors("invalid_parameter", "body", "Erro de sintaxe JSON no corpo do request."));
                    return Answer(context, 201, One(parts[1], Add(parts[1], seeded)));
                }
                if (parts.Length < 3 || parts[0] != "api" || parts[1] != "v1") return NotFound(context, "route");
                if (!Authorized(context))
                {
                    return Answer(context, 401, Errors("unauthorized", "authorization", "Chave da API inválida"));
                }
                account = User(context);
                string resource = parts[2];
                if (resource == "merchant" && method == "GET")
                {
                    // One fixed merchant is answered for every key, whereas Vindi answers with the
                    // data of the account that owns the key.
                    return Answer(context, 200, new JObject { { "merchant", new JObject { { "id", 1 }, { "name", "Stand-in merchant" }, { "status", "active" } } } });
                }
                if (!store.ContainsKey(resource)) return NotFound(context, resource);
                if (parts.Length == 3)
                {
                    if (method == "GET") return List(context, resource);
                    if (method == "POST") return Create(context, resource);
                }
                else if (parts.Length == 4)
                {
                    JObject item = Find(resource, parts[3]);
                    if (item == null) return NotFound(context, Singular[resource]);
                    if (method == "GET") return Answer(context, 200, One(resource, item));
                    if (method == "PUT") return Update(context, resource, item);
                    if (method == "DELETE") return Delete(context, resource, item);
                }
                else if (parts.Length == 5 && method == "POST")
                {
                    JObject item = Find(resource, parts[3]);
                    if (item == null) return NotFound(context, Singular[resource]);
                    return Action(context, resource, parts[4], item);
                }
                return NotFound(context, "route");
            }
        }

        private static bool Authorized(HttpListenerContext context)
        {
            string user = User(context);
            string key = Setting("VindiApiKey", null);
            // Without the VindiApiKey setting, any non-empty user name is accepted, and an unknown
            // key simply becomes a new, empty account, where Vindi answers 401 for a key it does
            // not know.
            return user != null && user.Length > 0 && (key == null || key == user);
        }

        private static string User(HttpListenerContext context)
        {
            string header = context.Request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ")) return null;
            return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
        }

        private bool List(HttpListenerContext context, string resource)
        {
            var query = context.Request.QueryString;
            IEnumerable<JObject> items = store[resource].Values.Where(Visible).Select(i => Render(resource, i));
            foreach (Match term in Regex.Matches(query["query"] ?? string.Empty, @"(\w+)\s*(>=|<=|!=|=|>|<|:)\s*('[^']*'|[^\s&]+)"))
            {
                string field = term.Groups[1].Value, op = term.Groups[2].Value, value = term.Groups[3].Value.Trim('\'');
                items = items.Where(i => Matches(Field(i, field), op, value)).ToList();
            }
            if (query["sort_order"] == "desc") items = items.Reverse();
            int page = Math.Max(1, ToInt(query["page"], 1)), perPage = Math.Max(1, ToInt(query["per_page"], 25));
            return Answer(context, 200, new JObject { { resource, new JArray(items.Skip((page - 1) * perPage).Take(perPage)) } });
        }

        private bool Create(HttpListenerContext context, string resource)
        {
            string now = Now();
            if (resource == "import_batches")
            {
                if (string.IsNullOrEmpty(ReadBody(context))) return Answer(context, 422, Errors("invalid_parameter", "file", "Arquivo não informado"));
                JObject batch = Add(resource, new JObject { { "status", "waiting" }, { "created_at", now } });
                return Answer(context, 201, new JValue(batch.Value<int>("id").ToString()));
            }
            JObject body = Body(context);
            if (body == null) return Answer(context, 400, Errors("invalid_parameter", "body", "Erro de sintaxe JSON no corpo do request."));
            if (resource == "usages")
            {
                var usages = new JArray();
                foreach (JObject usage in (body["usage"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    usage.Remove("id");
                    usage["created_at"] = now;
                    usages.Add(Add(resource, usage));
                }
                return Answer(context, 201, new JObject { { "usage", usages } });
            }
            body.Remove("id");
            body["created_at"] = now;
            body["updated_at"] = now;
            string error = Prepare(resource, body);
            if (error != null) return Answer(context, 422, Errors("invalid_parameter", error, "Algum parametro informado não é válido: " + error));
            JObject item = Add(resource, body);
            // A new subscription is only stored with its product items here; no period or first
            // bill is generated, unlike Vindi, which bills the subscription's first period itself.
            if (resource == "subscriptions")
            {
                foreach (JObject productItem in (body["product_items"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    productItem["subscription_id"] = item["id"];
                    Prepare("product_items", productItem);
                    Add("product_items", productItem);
                }
                item.Remove("product_items");
            }
            if (resource == "bills")
            {
                var charge = new JObject
                {
                    { "bill_id", item["id"] }, { "amount", item.Value<decimal>("amount").ToString("0.00", CultureInfo.InvariantCulture) },
                    { "status", "pending" }, { "due_at", item["due_at"] }, { "paid_at", null }, { "installments", 1 },
                    { "payment_method", new JObject { { "code", item["payment_method_code"] }, { "public_name", item["payment_method_code"] } } },
                    { "created_at", now }
                };
                Add("charges", charge)["print_url"] = BaseUrl(context) + "charges/" + charge["id"] + "/print";
                item["url"] = BaseUrl(context) + "bills/" + item["id"];
            }
            return Answer(context, 201, One(resource, item));
        }

        // Checks and completes a new object; returns the name of the wrong parameter, or null.
        private string Prepare(string resource, JObject body)
        {
            switch (resource)
            {
                case "customers":
                    if (string.IsNullOrEmpty((string)body["name"])) return "name";
                    body["status"] = "active";
                    foreach (JObject phone in (body["phones"] as JArray ?? new JArray()).OfType<JObject>()) phone["id"] = ++lastId;
                    break;
                case "plans":
                case "products":
                    if (string.IsNullOrEmpty((string)body["name"])) return "name";
                    body["status"] = "active";
                    break;
                case "subscriptions":
                    if (Find("customers", (string)body["customer_id"]) == null) return "customer_id";
                    if (Find("plans", (string)body["plan_id"]) == null) return "plan_id";
                    foreach (JObject productItem in (body["product_items"] as JArray ?? new JArray()).OfType<JObject>())
                    {
                        if (Find("products", (string)productItem["product_id"]) == null) return "product_id";
                    }
                    body["status"] = "active";
                    break;
                case "product_items":
                    if (Find("products", (string)body["product_id"]) == null) return "product_id";
                    if (Find("subscriptions", (string)body["subscription_id"]) == null) return "subscription_id";
                    body["status"] = "active";
                    break;
                case "bills":
                    if (Find("customers", (string)body["customer_id"]) == null) return "customer_id";
                    var items = (body["bill_items"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                    if (items.Count == 0 || items.Any(i => Find("products", (string)i["product_id"]) == null)) return "bill_items";
                    body["amount"] = items.Sum(i => (i["pricing_schema"]?.Value<decimal?>("price") ?? i.Value<decimal?>("amount") ?? 0) * (i.Value<int?>("quantity") ?? 1));
                    body["status"] = "pending";
                    if (!(body["metadata"] is JObject)) body["metadata"] = new JObject();
                    if (body["due_at"] == null || body["due_at"].Type == JTokenType.Null) body["due_at"] = new DateTimeOffset(DateTime.Today.AddDays(5)).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
                    break;
                case "discounts":
                    if (Find("product_items", (string)body["product_item_id"]) == null) return "product_item_id";
                    break;
                case "invoices":
                    if (Find("bills", (string)body["bill_id"]) == null) return "bill_id";
                    body["status"] = "pending";
                    break;
                case "payment_profiles":
                    if (Find("customers", (string)body["customer_id"]) == null) return "customer_id";
                    string number = Regex.Replace((string)body["card_number"] ?? string.Empty, @"\D", string.Empty);
                    if (number.Length < 12) return "card_number";
                    body["card_number_first_six"] = number.Substring(0, 6);
                    body["card_number_last_four"] = number.Substring(number.Length - 4);
                    body["payment_company"] = new JObject { { "code", body["payment_company_code"] } };
                    body["payment_method"] = new JObject { { "code", body["payment_method_code"] } };
                    foreach (string secret in new[] { "card_number", "card_cvv", "payment_company_code", "payment_method_code" }) body.Remove(secret);
                    body["status"] = "active";
                    break;
                case "transactions":
                    if (Find("charges", (string)body["charge_id"]) == null) return "charge_id";
                    body["status"] = "pending";
                    break;
            }
            return null;
        }

        private bool Update(HttpListenerContext context, string resource, JObject item)
        {
            JObject body = Body(context);
            if (body == null) return Answer(context, 400, Errors("invalid_parameter", "body", "Erro de sintaxe JSON no corpo do request."));
            foreach (JProperty property in body.Properties().ToList())
            {
                if (property.Name == "id") continue;
                if (property.Name == "metadata" && item["metadata"] is JObject metadata && property.Value is JObject changes)
                    metadata.Merge(changes);
                else if (property.Name == "phones")
                    UpdatePhones(item, property.Value as JArray);
                else
                    item[property.Name] = property.Value;
            }
            if (resource == "charges" && body["due_at"] != null) Find("bills", (string)item["bill_id"])["due_at"] = body["due_at"];
            item["updated_at"] = Now();
            return Answer(context, 200, One(resource, item));
        }

        private void UpdatePhones(JObject customer, JArray phones)
        {
            var current = customer["phones"] as JArray ?? new JArray();
            foreach (JObject phone in (phones ?? new JArray()).OfType<JObject>())
            {
                JObject known = current.OfType<JObject>().FirstOrDefault(p => phone["id"] != null && (string)p["id"] == (string)phone["id"]);
                if ((string)phone["_destroy"] == "1") { known?.Remove(); continue; }
                if (known == null) { known = new JObject { { "id", ++lastId } }; current.Add(known); }
                foreach (JProperty property in phone.Properties().Where(p => p.Name != "id")) known[property.Name] = property.Value;
            }
            customer["phones"] = current;
        }

        private bool Delete(HttpListenerContext context, string resource, JObject item)
        {
            string now = Now();
            switch (resource)
            {
                case "customers": item["status"] = "archived"; break;
                case "product_items": case "payment_profiles": item["status"] = "inactive"; break;
                case "discounts": case "usages": store[resource].Remove(item.Value<int>("id")); break;
                case "subscriptions":
                    if ((string)item["status"] == "canceled") return Answer(context, 422, Errors("invalid_parameter", "id", "Assinatura já cancelada"));
                    item["status"] = "canceled";
                    item["cancel_at"] = now;
                    if (context.Request.QueryString["cancel_bills"] == "true")
                        foreach (JObject bill in store["bills"].Values.Where(b => (string)b["subscription_id"] == (string)item["id"] && (string)b["status"] == "pending")) Cancel(bill);
                    break;
                case "bills":
                    if ((string)item["status"] == "paid") return Answer(context, 422, Errors("invalid_parameter", "id", "Fatura paga não pode ser cancelada"));
                    Cancel(item);
                    break;
                case "charges":
                    if ((string)item["status"] == "paid") return Answer(context, 422, Errors("invalid_parameter", "id", "Cobrança paga não pode ser removida"));
                    item["status"] = "canceled";
                    break;
                default: return NotFound(context, "route");
            }
            item["updated_at"] = now;
            return Answer(context, 200, One(resource, item));
        }

        // Action routes; the ones the client reads as text answer the new status as a JSON string.
        private bool Action(HttpListenerContext context, string resource, string action, JObject item)
        {
            switch (resource + "/" + action)
            {
                case "subscriptions/reactivate":
                    if ((string)item["status"] != "canceled") return Answer(context, 422, Errors("invalid_parameter", "id", "Assinatura não está cancelada"));
                    item["status"] = "active";
                    item.Remove("cancel_at");
                    return Answer(context, 200, new JValue("active"));
                case "bills/approve":
                    if ((string)item["status"] == "review") item["status"] = "pending";
                    return Answer(context, 201, new JValue((string)item["status"]));
                // bills/charge, charges/reissue, charges/fraud_review and invoices/retry change
                // nothing here and only echo the current status, whereas Vindi carries out the
                // named operation.
                case "bills/charge":
                    return Answer(context, 200, new JValue((string)item["status"]));
                case "charges/reissue":
                    return Answer(context, 201, new JValue((string)item["status"]));
                // The charge comes back untouched: no payment attempt is made, so its status stays
                // what it was.
                case "charges/charge":
                    return Answer(context, 201, One(resource, item));
                case "charges/refund":
                    if ((string)item["status"] != "paid") return Answer(context, 422, Errors("invalid_parameter", "id", "Cobrança não está paga"));
                    item["status"] = "canceled";
                    return Answer(context, 200, new JValue("canceled"));
                case "charges/fraud_review":
                    return Answer(context, 200, new JValue((string)item["status"]));
                case "invoices/retry":
                    return Answer(context, 200, new JValue((string)item["status"]));
                // No card is checked with any gateway here; an active profile always verifies as
                // success and any other as rejected.
                case "payment_profiles/verify":
                    JObject transaction = Add("transactions", new JObject
                    {
                        { "transaction_type", "verify" }, { "status", (string)item["status"] == "active" ? "success" : "rejected" },
                        { "payment_profile", new JObject { { "id", item["id"] } } }, { "created_at", Now() }
                    });
                    return Answer(context, 201, new JObject { { "transaction", transaction } });
                default:
                    return NotFound(context, "route");
            }
        }

        private void Cancel(JObject bill)
        {
            bill["status"] = "canceled";
            foreach (JObject charge in store["charges"].Values.Where(c => (string)c["bill_id"] == (string)bill["id"] && (string)c["status"] == "pending")) charge["status"] = "canceled";
        }

        /// <summary>
        /// Marking a bill paid sends no webhook, where Vindi notifies the account's registered
        /// webhook URL of bill and charge payments.
        /// </summary>
        private void Pay(JObject bill)
        {
            string now = Now();
            bill["status"] = "paid";
            foreach (JObject charge in store["charges"].Values.Where(c => (string)c["bill_id"] == (string)bill["id"] && (string)c["status"] != "canceled"))
            {
                charge["status"] = "paid";
                charge["paid_at"] = now;
            }
        }

        // The stored object with the related objects it shows when read.
        private JObject Render(string resource, JObject item)
        {
            var view = (JObject)item.DeepClone();
            Func<string, string, JObject> related = (r, idField) =>
            {
                JObject found = Find(r, (string)item[idField]);
                return found == null ? null : (JObject)found.DeepClone();
            };
            switch (resource)
            {
                case "subscriptions":
                    view["customer"] = related("customers", "customer_id");
                    view["plan"] = related("plans", "plan_id");
                    view["product_items"] = new JArray(store["product_items"].Values.Where(p => (string)p["subscription_id"] == (string)item["id"]).Select(p => Render("product_items", p)));
                    break;
                case "product_items":
                    view["product"] = related("products", "product_id");
                    view["discounts"] = new JArray(store["discounts"].Values.Where(d => (string)d["product_item_id"] == (string)item["id"]).Select(d => d.DeepClone()));
                    break;
                case "bills":
                    view["customer"] = related("customers", "customer_id");
                    view["subscription"] = related("subscriptions", "subscription_id");
                    view["charges"] = new JArray(store["charges"].Values.Where(c => (string)c["bill_id"] == (string)item["id"]).Select(c => c.DeepClone()));
                    break;
                case "invoices":
                    JObject bill = related("bills", "bill_id");
                    view["bill"] = bill;
                    view["customer"] = bill == null ? null : Find("customers", (string)bill["customer_id"])?.DeepClone();
                    break;
                case "payment_profiles":
                case "issues":
                    view["customer"] = related("customers", "customer_id");
                    break;
                case "transactions":
                    view["charge"] = related("charges", "charge_id");
                    break;
            }
            return view;
        }

        private JObject One(string resource, JObject item)
        {
            return new JObject { { Singular[resource], Render(resource, item) } };
        }

        private JObject Add(string resource, JObject item)
        {
            int id = ++lastId;
            item["id"] = id;
            store[resource][id] = item;
            if (account != null) owners[id] = account;
            return item;
        }

        private JObject Find(string resource, string id)
        {
            int key;
            JObject item;
            return int.TryParse(id, out key) && store[resource].TryGetValue(key, out item) && Visible(item) ? item : null;
        }

        // Whether the account of the request sees the object (the stand-in-only routes see all).
        private bool Visible(JObject item)
        {
            string owner;
            return account == null || !owners.TryGetValue(item.Value<int>("id"), out owner) || owner == account;
        }

        // Value of a query field: the property itself, or for "x_id" the id of the embedded "x".
        private static string Field(JObject item, string field)
        {
            JToken value = item[field];
            if (value == null && field.EndsWith("_id")) value = item[field.Substring(0, field.Length - 3)]?["id"];
            return value == null || value.Type == JTokenType.Null ? null : (string)value;
        }

        private static bool Matches(string actual, string op, string expected)
        {
            decimal a, e;
            int order = decimal.TryParse(actual, NumberStyles.Number, CultureInfo.InvariantCulture, out a) && decimal.TryParse(expected, NumberStyles.Number, CultureInfo.InvariantCulture, out e)
                ? a.CompareTo(e) : string.CompareOrdinal(actual ?? string.Empty, expected);
            switch (op)
            {
                case "!=": return order != 0;
                case ">=": return actual != null && order >= 0;
                case "<=": return actual != null && order <= 0;
                case ">": return actual != null && order > 0;
                case "<": return actual != null && order < 0;
                default: return order == 0;
            }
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

        private static JObject Errors(string id, string parameter, string message)
        {
            return new JObject { { "errors", new JArray(new JObject { { "id", id }, { "parameter", parameter }, { "message", message } }) } };
        }

        private static bool NotFound(HttpListenerContext context, string what)
        {
            return Answer(context, 404, Errors("not_found", what, what + " não encontrado"));
        }

        private static bool Answer(HttpListenerContext context, int status, JToken body)
        {
            Reply(context, body.ToString(Formatting.None), "application/json; charset=utf-8", status);
            return true;
        }

        private static string BaseUrl(HttpListenerContext context)
        {
            return context.Request.Url.GetLeftPart(UriPartial.Authority) + Prefix;
        }

        private static string Now()
        {
            return DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
        }

        private static int ToInt(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
