using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Users;
using Newtonsoft.Json;

namespace LogicHost
{
    /// <summary>
    /// Does what Logic's web host does, and no more: makes the database (Cofre.db beside the program) from 003's
    /// schema script and the work folders its settings name, initialises IoC with the UnityDependencyResolver, signs
    /// the customer in, then runs the service call named on the command line inside a request of its own (with the
    /// cookies given) and prints its result (and out values) as JSON, then the cookies the call set. The call is a
    /// method of a service interface (resolved through IoC) or of a class (static, or on a new instance whose
    /// constructor's services come from IoC) of Logic or of the parts it references. Steps after "+" run on the same
    /// instance, as a page does: a method, "member=value" sets a field or property, "member" prints it, "wait member"
    /// waits until that flag is true. An argument "@file" is read from that file (its bytes for a byte[]); an
    /// HttpContext argument is the file its response is written to; JSON may name its class ("$type"). Numbers and
    /// dates are read in pt-BR, the back office's culture.
    /// Usage: LogicHost [--customer=ID] [--cookie=name=value...] ServiceInterfaceOrClass Method [arguments...] [+ step...]
    ///   e.g. LogicHost ISettingService SetParam Demo.Name Cofre ; LogicHost ISettingService GetSettingValue Demo.Name
    /// </summary>
    public static class Program
    {
        private static readonly List<ResponseFile> responses = new List<ResponseFile>();
        private static object service;
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, Formatting = Formatting.Indented };

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            var customerArg = args.FirstOrDefault(a => a.StartsWith("--customer="));
            var cookies = args.Where(a => a.StartsWith("--cookie=")).Select(a => a.Substring(9).Split(new[] { '=' }, 2)).Select(c => new HttpCookie(c[0], c[1])).ToList();
            args = args.Where(a => a != customerArg && !a.StartsWith("--cookie=")).ToArray();
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: LogicHost [--customer=ID] [--cookie=name=value...] ServiceInterface Method [arguments...] [+ step...]");
                return 1;
            }

            using (var db = new CofreEntities())
            {
                db.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            }
            foreach (var folder in new[] { "tempS3DownFolder", "tempS3FilesDownload", "tempZipDownload", "cloudBerrySendS3", "tmpCofreAllFiles", "tempSuccess" })
                Directory.CreateDirectory(ConfigurationManager.AppSettings[folder]);
            IoC.Initialize(new UnityDependencyResolver());
            // The back office's application path ("/"): Mono's System.Web reads its configuration by it inside a request.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            if (customerArg != null)
            {
                // Signed in for the work the call leaves running outside its request (the host's session), and by a
                // sign-in request whose cookie goes with the call, as a browser sends it.
                var guid = Guid.NewGuid();
                var customerID = int.Parse(customerArg.Substring(11));
                var signedIn = IoC.Resolve<ICustomerService>().SetCurrentCustomer(guid, customerID);
                HttpContext.Current = NewRequest(cookies);
                if (!signedIn || !IoC.Resolve<ICustomerService>().SetCurrentCustomer(guid, customerID))
                {
                    Console.Error.WriteLine("no active customer " + customerID);
                    return 1;
                }
                cookies.AddRange(SetCookies());
            }
            HttpContext.Current = NewRequest(cookies);

            var serviceType = new[] { typeof(IoC).Assembly }.Concat(typeof(IoC).Assembly.GetReferencedAssemblies().Select(Assembly.Load))
                .SelectMany(a => a.GetTypes()).Where(t => t.Name == args[0]).OrderBy(t => !t.IsInterface).FirstOrDefault();
            try
            {
                for (int start = 1, end; start < args.Length; start = end + 1)
                {
                    end = Array.IndexOf(args, "+", start);
                    end = end < 0 ? args.Length : end;
                    if (!Run(serviceType, args.Skip(start).Take(end - start).ToArray()))
                        return 1;
                }
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return 2;
            }
            finally
            {
                foreach (var response in responses)
                {
                    response.Close();
                }
            }

            foreach (var cookie in SetCookies())
            {
                Console.WriteLine("Set-Cookie: " + cookie.Name + "=" + cookie.Value);
            }
            return 0;
        }

        /// <summary>One step on the type (or on its instance, made by the first step that needs it): a method call, or a member set, printed or waited for.</summary>
        private static bool Run(Type serviceType, string[] step)
        {
            var wait = step.Length == 2 && step[0] == "wait";
            var memberName = step[wait ? 1 : 0].Split('=')[0];
            // "Method" or, between overloads of the same length, "Method(ParameterType,...)".
            var method = serviceType?.GetMethods().FirstOrDefault(m => (m.Name == step[0] || m.Name + "(" + string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name)) + ")" == step[0])
                && m.GetParameters().Count(p => !p.IsOut) == step.Length - 1);
            var member = method != null || (step.Length > 1 && !wait) ? null : (MemberInfo)serviceType?.GetField(memberName) ?? serviceType?.GetProperty(memberName);
            if (method == null && member == null)
            {
                Console.Error.WriteLine($"no method {serviceType?.Name ?? "?"}.{step[0]} with {step.Length - 1} arguments");
                return false;
            }

            if (service == null && !(method?.IsStatic ?? (serviceType.IsAbstract && serviceType.IsSealed)))
                service = New(serviceType);
            if (member != null)
            {
                var field = member as FieldInfo;
                var property = member as PropertyInfo;
                var type = field?.FieldType ?? property.PropertyType;
                Func<object> value = () => field != null ? field.GetValue(service) : property.GetValue(service);
                if (step[0].Contains("="))
                {
                    var text = step[0].Substring(memberName.Length + 1);
                    if (field != null)
                        field.SetValue(service, Convert(text, type));
                    else
                        property.SetValue(service, Convert(text, type));
                    return true;
                }
                // As long as the jobs' own time limit (Downloading: 15 minutes).
                for (var started = DateTime.Now; wait && !(bool)value() && DateTime.Now - started < TimeSpan.FromMinutes(15);)
                    Thread.Sleep(100);
                Print(memberName + ": ", value());
                return true;
            }

            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0, a = 1; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut)
                    values[i] = Convert(step[a++], parameters[i].ParameterType);
            }
            var result = method.Invoke(service, values);

            // A request handed back (a file fetched from elsewhere) is sent on as its response's text, as the page does.
            if (result is System.Net.WebRequest request)
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    result = reader.ReadToEnd();
            }

            Print(string.Empty, result);
            foreach (var output in parameters.Where(p => p.IsOut || p.ParameterType.IsByRef))
            {
                Print(output.Name + ": ", values[output.Position]);
            }
            return true;
        }

        private static void Print(string label, object value)
        {
            Console.WriteLine(label + JsonConvert.SerializeObject(value, settings));
            // The back office's download handler hands out the zip of the token's name in tempZipDownload.
            const string handler = "/Handler/DownloadFile.ashx?token=";
            if (value is string link && link.StartsWith(handler))
                Console.WriteLine("zip: " + ConfigurationManager.AppSettings["tempZipDownload"] + link.Substring(handler.Length) + ".zip");
        }

        /// <summary>A service from IoC, or a new instance whose constructor takes services from IoC (as a page makes it).</summary>
        private static object New(Type type)
        {
            if (type.IsInterface)
                return Resolve(type);
            var constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First(c => c.GetParameters().All(p => p.ParameterType.IsInterface));
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        private static object Resolve(Type type) => typeof(IoC).GetMethod("Resolve").MakeGenericMethod(type).Invoke(null, null);

        /// <summary>A request of the back office's, with the browser's cookies.</summary>
        private static HttpContext NewRequest(IEnumerable<HttpCookie> cookies)
        {
            var context = new HttpContext(new HttpRequest(string.Empty, "http://127.0.0.1/", string.Empty), new HttpResponse(TextWriter.Null));
            foreach (var cookie in cookies)
                context.Request.Cookies.Add(new HttpCookie(cookie.Name, cookie.Value));
            return context;
        }

        /// <summary>The cookies the current request's response sets.</summary>
        private static List<HttpCookie> SetCookies()
        {
            var cookies = HttpContext.Current.Response.Cookies;
            return cookies.AllKeys.Select(name => cookies[name]).ToList();
        }

        private static object Convert(string text, Type type)
        {
            type = type.IsByRef ? type.GetElementType() : type;
            if (text.StartsWith("@"))
            {
                if (type == typeof(byte[]))
                    return File.ReadAllBytes(text.Substring(1));
                text = File.ReadAllText(text.Substring(1));
            }
            if (type == typeof(HttpContext))
            {
                responses.Add(new ResponseFile(text));
                return responses.Last().Context;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                return text == "null" ? null : Convert(text, underlying);
            if (type == typeof(string))
                return text == "null" ? null : text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type.IsPrimitive || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid))
                return type == typeof(Guid) ? Guid.Parse(text) : System.Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
            return JsonConvert.DeserializeObject(text, type, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }
    }
}
