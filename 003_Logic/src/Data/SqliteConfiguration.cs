using System;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace Logic.Data
{
    /// <summary>
    /// EF6 on SQLite (System.Data.SQLite 1.0.115.5): the provider factories and services, set in code for both contexts.
    /// </summary>
    public class SqliteConfiguration : DbConfiguration
    {
        /// <summary>
        /// Used when the config has no connection string of the context's name: Cofre.db in |DataDirectory| (or the app's
        /// folder). Guids are kept as text: the EF6 provider binds a Guid in a query as text, so binary ones never match.
        /// </summary>
        public const string DefaultConnectionString = "Data Source=|DataDirectory|Cofre.db;BinaryGUID=False";

        public SqliteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            var services = (DbProviderServices)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderServices("System.Data.SQLite", services);
            SetProviderServices("System.Data.SQLite.EF6", services);
            SetProviderFactoryResolver(new SqliteFactoryResolver());
            SQLiteFunction.RegisterFunction(typeof(SqliteCharIndex));
        }

        /// <summary>
        /// A new connection to the database named by the connection string <paramref name="name"/>.
        /// </summary>
        public static DbConnection CreateConnection(string name)
        {
            var setting = ConfigurationManager.ConnectionStrings[name];
            return new SQLiteConnection(setting != null ? setting.ConnectionString : DefaultConnectionString);
        }
    }

    /// <summary>
    /// The netstandard SQLiteConnection does not report its factory, so SQLite connections get it here. Every other
    /// connection (EF's own EntityConnection above all) goes to the framework: answering SQLite for it breaks queries.
    /// </summary>
    public class SqliteFactoryResolver : IDbProviderFactoryResolver
    {
        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            if (connection is SQLiteConnection)
            {
                return SQLiteFactory.Instance;
            }
            return DbProviderFactories.GetFactory(connection);
        }
    }

    /// <summary>
    /// CHARINDEX(part, text), which the provider writes for string.Contains and IndexOf: the 1-based position of part,
    /// 0 when absent. An empty part is found at 1, as in .NET; the engine's own gives 0, so Contains("") (an empty
    /// filter) matched nothing.
    /// </summary>
    [SQLiteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SqliteCharIndex : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull)
                return DBNull.Value;
            return (long)(args[1].ToString().IndexOf(args[0].ToString(), StringComparison.Ordinal) + 1);
        }
    }
}
