using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Users;
using Newtonsoft.Json;

namespace LogicHost
{
    /// <summary>
    /// Does what Logic's web host does, and no more: makes the database (Cofre.db beside the program) from 003's
    /// schema script, initialises IoC with the UnityDependencyResolver, sets the current customer, then runs the
    /// service call named on the command line and prints its result (and out values) as JSON. The call is a method
    /// of a service interface (resolved through IoC) or of a class (static, or on a new instance) of Logic or of the
    /// parts it references. An argument "@file" is read from that file (its bytes for a byte[]); an HttpContext
    /// argument is the file its response is written to. Numbers and dates are read in pt-BR, the back office's culture.
    /// Usage: LogicHost [--customer=ID] ServiceInterfaceOrClass Method [arguments...]
    ///   e.g. LogicHost ISettingService SetParam Demo.Name Cofre ; LogicHost ISettingService GetSettingValue Demo.Name
    /// </summary>
    public static class Program
    {
        private static readonly List<ResponseFile> responses = new List<ResponseFile>();

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            var customerArg = args.FirstOrDefault(a => a.StartsWith("--customer="));
            args = args.Where(a => a != customerArg).ToArray();
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: LogicHost [--customer=ID] ServiceInterface Method [arguments...]");
                return 1;
            }

            using (var db = new CofreEntities())
            {
                db.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            }
            IoC.Initialize(new UnityDependencyResolver());
            if (customerArg != null && !IoC.Resolve<ICustomerService>().SetCurrentCustomer(Guid.NewGuid(), int.Parse(customerArg.Substring(11))))
            {
                Console.Error.WriteLine("no active customer " + customerArg.Substring(11));
                return 1;
            }

            var serviceType = new[] { typeof(IoC).Assembly }.Concat(typeof(IoC).Assembly.GetReferencedAssemblies().Select(Assembly.Load))
                .SelectMany(a => a.GetTypes()).Where(t => t.Name == args[0]).OrderBy(t => !t.IsInterface).FirstOrDefault();
            // "Method" or, between overloads of the same length, "Method(ParameterType,...)".
            var method = serviceType?.GetMethods().FirstOrDefault(m => (m.Name == args[1] || m.Name + "(" + string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name)) + ")" == args[1])
                && m.GetParameters().Count(p => !p.IsOut) == args.Length - 2);
            if (method == null)
            {
                Console.Error.WriteLine($"no method {args[0]}.{args[1]} with {args.Length - 2} arguments");
                return 1;
            }

            var service = method.IsStatic ? null : serviceType.IsInterface
                ? typeof(IoC).GetMethod("Resolve").MakeGenericMethod(serviceType).Invoke(null, null)
                : Activator.CreateInstance(serviceType);
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0, a = 2; i < parameters.Length; i++)
            {
                if (!parameters[i].IsOut)
                    values[i] = Convert(args[a++], parameters[i].ParameterType);
            }

            object result;
            try
            {
                result = method.Invoke(service, values);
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

            // A request handed back (a file fetched from elsewhere) is sent on as its response's text, as the page does.
            if (result is System.Net.WebRequest request)
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    result = reader.ReadToEnd();
            }

            var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, Formatting = Formatting.Indented };
            Console.WriteLine(JsonConvert.SerializeObject(result, settings));
            foreach (var output in parameters.Where(p => p.IsOut || p.ParameterType.IsByRef))
            {
                Console.WriteLine(output.Name + ": " + JsonConvert.SerializeObject(values[output.Position], settings));
            }
            return 0;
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
                return type == typeof(Guid) ? Guid.Parse(text) : System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            return JsonConvert.DeserializeObject(text, type);
        }
    }
}
