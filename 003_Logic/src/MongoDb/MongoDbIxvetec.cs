/*
 * Creates one shared MongoDB context on first read and caches it. The database name and port come
 * from settings, and a resolved factory turns the port into the connection URL.
 */
using Logic.Amazon;
using Logic.Infrastructure;
using Logic.Setting;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDBHelper;
using OfficeOpenXml;
using System;

namespace Logic.MongoDb
{
    public static class MongoDbIxvetec
    {
        private static MongoDbContext _context;
        public static MongoDbContext Context
        {
            get
            {
                if (_context != null)
                    return _context;

                var SettingService = IoC.Resolve<ISettingService>();
                var db = SettingService.GetSettingValue("Ixvetec.MongoDB.General.DataBaseName", "Ixvetec");
                var port = SettingService.GetSettingValue("Ixvetec.MongoDB.General.PortMongoDB", "27000");                
                // Convert.ToInt32 throws FormatException on a non-numeric port string, which
                // leaves _context null so the next read tries again.
                _context = MongoDbContext.MongoDbContextGeneralFactory(db, IoC.Resolve<IAWSnMongoDBFactory>().UrlMongoDb(Convert.ToInt32(port)));
                
                return _context;
            }
        }

    }
}
