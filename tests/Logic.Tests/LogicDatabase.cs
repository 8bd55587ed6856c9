using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Logic.Data;
using Xunit;

// The tests share one SQLite database file (and the static settings cache): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logic.Tests
{
    /// <summary>
    /// Logic's database for the tests: a new file made from 003's schema script, once per run. EF6 on SQLite has its
    /// native library for x86_64 only, so the tests that need it skip elsewhere.
    /// </summary>
    public static class LogicDatabase
    {
        private static readonly object sync = new object();
        private static bool created;

        static LogicDatabase()
        {
            // Mono's System.Web puts its own configuration system in place when it starts (the settings' cache starts
            // it); under the test host that one reads another file than the test assembly's: keep the client one.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            var appSettings = ConfigurationManager.AppSettings;
            var clientSystem = configSystem?.GetValue(null);
            var cache = System.Web.HttpRuntime.Cache;
            configSystem?.SetValue(null, clientSystem);
        }

        public static void Ensure()
        {
            Skip.IfNot(RuntimeInformation.ProcessArchitecture == Architecture.X64,
                "EF6 on SQLite needs SQLite.Interop, which exists for x86_64 only");
            lock (sync)
            {
                if (created)
                    return;

                var dir = Path.Combine(Path.GetTempPath(), "LogicTests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                AppDomain.CurrentDomain.SetData("DataDirectory", dir);
                using (var db = new CofreEntities())
                {
                    db.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
                }
                created = true;
            }
        }
    }
}
