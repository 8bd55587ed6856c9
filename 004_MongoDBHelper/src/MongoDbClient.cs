/*
 * Lazily builds and caches one MongoDB client, server and database handle from the connection
 * properties. Repeated use therefore shares one client and its connection pool instead of opening
 * new ones. Reads run from MongoDbDataBase through MongoDbServer and MongoDBlient to Settings, and
 * each object is created on first read from the property values at that moment.
 * ClearMongoInstances drops the whole cached chain so that the next read rebuilds it.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using XmlLib;

namespace MongoDBHelper
{
	public class MongoDbClient
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string LoginDataBaseName { get; set; }
		public string DatabaseName { get; set; }
		public int PortMongoDB { get; set; }
		public string HostName { get; set; }
		public int LimitSkip = 0;

		public int Limit = 300;
		public int LimitXmlDownloadCount = 100;

		private MongoClient _mongoDbClient;

		private MongoClient MongoDBlient
		{
			// Built from Settings on first read; after ClearMongoInstances assigns null, the next
			// read creates a new client.
			get { return _mongoDbClient ?? (_mongoDbClient = new MongoClient(Settings)); }
			set { _mongoDbClient = value; }
		}
		
		private MongoClientSettings _settings;
		private MongoClientSettings Settings
		{
			get
			{
				// Captures HostName, PortMongoDB and the credentials at first access; later
				// changes to them have no effect until Settings is reset to null.
				if (_settings == null)
				{
					var credential = MongoCredential.CreateCredential(LoginDataBaseName, UserName, Password);
					this._settings = new MongoClientSettings { Credentials = new[] { credential }, Server = new MongoServerAddress(HostName, PortMongoDB), UseSsl = false };
				}
				return _settings;
			}
			set { _settings = value; }
		}


		//===================================================================================================================//
		// MongoDb has only one instandece for server and dataBase to avoid coon exceded                                     //
		// WARNING!!! DO NOT CHANGE THIS METHODS IF YOU DO NOT KNOW WHAT YOU ARE DOING                                       //
		//===================================================================================================================//

		private MongoServer _mongoDbServer;

		protected MongoServer MongoDbServer
		{
			get
			{
				// Uses the driver's GetServer on the cached client, so every caller shares that
				// client's connections.
				return _mongoDbServer ?? (_mongoDbServer = MongoDBlient.GetServer());
			}

			private set { _mongoDbServer = value; }
		}

		/// <summary>
		/// Unlike MongoDbServer, every read builds new settings and a new MongoClient from the
		/// current properties. It never touches the cached chain and picks up property changes
		/// without ClearMongoInstances.
		/// </summary>
		protected MongoServer MongoDbServerForCount 
		{
			get
			{
				var credential = MongoCredential.CreateCredential(LoginDataBaseName, UserName, Password);
				var settings = new MongoClientSettings { Credentials = new[] { credential }, Server = new MongoServerAddress(HostName, PortMongoDB), UseSsl = false };
				var client = new MongoClient(settings);
				return client.GetServer();
			}
		}

		private MongoDatabase _mongoDbDataBase;
		public MongoDatabase MongoDbDataBase
		{
			get
			{
				if (_mongoDbDataBase == null)
				{
					_mongoDbDataBase = MongoDbServer.GetDatabase(DatabaseName);
				}
				return _mongoDbDataBase;
			}
			private set { _mongoDbDataBase = value; }
		}

		public void ClearMongoInstances()
		{
			// All four must be cleared together: clearing only the database would rebuild it from
			// the still-cached server, and clearing only Settings would leave the old client in
			// use.
			MongoDbServer = null;
			MongoDBlient = null;
			Settings = null;
			MongoDbDataBase = null;
		}
	}
}
