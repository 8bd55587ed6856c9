using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Users;
using Newtonsoft.Json;

namespace LogicHost
{
    /// <summary>
    /// Does what Logic's web host does, and no more: makes the database (Cofre.db beside the program) from 003's
    /// schema script, initialises IoC with the UnityDependencyResolver, sets the current customer, then runs the
    /// service call named on the command line and prints its result (and out values) as JSON.
    /// Usage: LogicHost [--customer=ID] ServiceInterface Method [arguments...]
    ///   e.g. LogicHost ISettingService SetParam Demo.Name Cofre ; LogicHost ISettingService GetSettingValue Demo.Name
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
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

            var serviceType = typeof(IoC).Assembly.GetTypes().FirstOrDefault(t => t.IsInterface && t.Name == args[0]);
            var method = serviceType?.GetMethods().FirstOrDefault(m => m.Name == args[1] && m.GetParameters().Count(p => !p.IsOut) == args.Length - 2);
            if (method == null)
            {
                Console.Error.WriteLine($"no method {args[0]}.{args[1]} with {args.Length - 2} arguments");
                return 1;
            }

            var service = typeof(IoC).GetMethod("Resolve").MakeGenericMethod(serviceType).Invoke(null, null);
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
