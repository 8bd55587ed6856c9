// Stand-in replacement of the legacy MongoDB driver API (1.x) for this project: client, server and
// database objects. No MongoDB server is contacted; every server address names a folder under the
// data folder (setting MongoDataFolder: environment variable or appSettings key), where each
// database is a sub-folder and each collection a file, so separate processes share the data.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace MongoDB.Driver
{
    public class MongoServerAddress
    {
        public MongoServerAddress(string host, int port)
        {
            Host = host;
            Port = port;
        }

        internal string Host { get; private set; }
        internal int Port { get; private set; }
    }

    /// <summary>Reads the server address of a "mongodb://[user:password@]host[:port][,…][/database][?options]" URL.</summary>
    public class MongoUrl
    {
        public MongoUrl(string url)
        {
            string rest = url.Substring(url.IndexOf("://", StringComparison.Ordinal) + 3);
            rest = rest.Split('/', '?')[0];
            rest = rest.Substring(rest.LastIndexOf('@') + 1).Split(',')[0];
            int colon = rest.LastIndexOf(':');
            Server = colon < 0
                ? new MongoServerAddress(rest, 27017)
                : new MongoServerAddress(rest.Substring(0, colon), int.Parse(rest.Substring(colon + 1)));
        }

        internal MongoServerAddress Server { get; private set; }
    }

    /// <summary>Accepted and kept by the settings only: the file store has no sign-in.</summary>
    public class MongoCredential
    {
        public static MongoCredential CreateCredential(string databaseName, string username, string password)
        {
            return new MongoCredential();
        }

        public static MongoCredential CreateScramSha1Credential(string databaseName, string username, string password)
        {
            return new MongoCredential();
        }
    }

    public class MongoClientSettings
    {
        public MongoClientSettings()
        {
            Server = new MongoServerAddress("localhost", 27017);
            Credentials = new MongoCredential[0];
        }

        public IEnumerable<MongoCredential> Credentials { get; set; }
        public MongoServerAddress Server { get; set; }
        public bool UseSsl { get; set; }
    }

    public class MongoDatabaseSettings
    {
    }

    public class MongoClient
    {
        internal readonly MongoServerAddress Server;

        public MongoClient(MongoUrl url)
        {
            Server = url.Server;
        }

        public MongoClient(MongoClientSettings settings)
        {
            Server = settings.Server;
        }
    }

    public static class MongoClientExtensions
    {
        public static MongoServer GetServer(this MongoClient client)
        {
            return new MongoServer(client.Server);
        }
    }

    public class MongoServer
    {
        internal readonly string Folder;

        internal MongoServer(MongoServerAddress address)
        {
            string name = address.Host + "_" + address.Port;
            Folder = Path.Combine(DataFolder, new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()));
        }

        /// <summary>Setting MongoDataFolder (environment variable, then appSettings), by default a folder under the temp folder.</summary>
        internal static string DataFolder
        {
            get
            {
                return Environment.GetEnvironmentVariable("MongoDataFolder")
                    ?? ConfigurationManager.AppSettings["MongoDataFolder"]
                    ?? Path.Combine(Path.GetTempPath(), "cofre-mongodb");
            }
        }

        public MongoDatabase GetDatabase(string databaseName)
        {
            return new MongoDatabase(Path.Combine(Folder, databaseName));
        }

        public MongoDatabase GetDatabase(string databaseName, MongoDatabaseSettings settings)
        {
            return GetDatabase(databaseName);
        }
    }

    public class MongoDatabase
    {
        private readonly string folder;

        internal MongoDatabase(string folder)
        {
            this.folder = folder;
        }

        public MongoCollection<TDefaultDocument> GetCollection<TDefaultDocument>(string collectionName)
        {
            return new MongoCollection<TDefaultDocument>(Path.Combine(folder, collectionName));
        }

        public MongoCollection<MongoDB.Bson.BsonDocument> GetCollection(string collectionName)
        {
            return GetCollection<MongoDB.Bson.BsonDocument>(collectionName);
        }
    }
}
