/*
 * Extension methods on MongoDbContext for basic create, read, update and delete work against its
 * database. Unless a collection name is passed in, each method uses the simple name of the type
 * argument as the collection, so a type and its collection must share that name. The
 * update-or-insert overloads all funnel into the query-based one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using AWSHelper.SimpleDB;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Driver.Linq;

namespace MongoDBHelper
{
    public static class MongoDbAccess
    {

        /// <summary>
        /// Appends objToPush to the named array of the document whose _id equals id, in the
        /// collection given. No upsert flag is set, so nothing is written when no document matches.
        /// </summary>
        public static void PushIntoArray<T>(this MongoDbContext mongoDbContext, object id, string nameOfArray, T objToPush, string nameCollection)
        {
            var mongoCollection = nameCollection;
            mongoDbContext.MongoDbDataBase.GetCollection(mongoCollection).Update(Query.EQ("_id", BsonValue.Create(id)), Update.PushWrapped(nameOfArray, objToPush));
        }

        /// <summary>
        /// Serializes every element first and inserts them in one batch. The return value is always
        /// true; errors surface as exceptions.
        /// </summary>
        public static bool SaveObject<T>(this MongoDbContext mongoDbContext, IEnumerable<T> obj)
        {
            var mongoCollection = typeof(T).Name;
            var collection = mongoDbContext.MongoDbDataBase.GetCollection(mongoCollection);
            var bsonList = new List<BsonDocument>();
            foreach (var t in obj)
            {
                bsonList.Add(t.ToBsonDocument());
            }
            collection.InsertBatch(bsonList);
            return true;
        }

        /// <summary>
        /// Inserts into the collection named after T and returns the same instance that was passed
        /// in.
        /// </summary>
        public static T SaveObject<T>(this MongoDbContext mongoDbContext, T obj)
        {
            var mongoCollection = typeof (T).Name;
            mongoDbContext.MongoDbDataBase.GetCollection(mongoCollection).Insert(obj);
            return obj;
        }

        /// <summary>
        /// Atualiza o objeto no mongo ou insere caso ele não exista
        /// Será pesquisado através do id nesta implementação
        /// </summary>
        public static bool UpdateOrInsertObject<T>(this MongoDbContext mongoDbContext, T obj, object id)
        {
            // A call with just obj and id binds to this overload, because C# prefers the candidate
            // that needs no default argument. This overload never skips null properties.
            return UpdateOrInsertObject(mongoDbContext, obj, Query.EQ("_id", BsonValue.Create(id)), false);    
        }

        public static bool UpdateOrInsertObject<T>(this MongoDbContext mongoDbContext, T obj, object id, bool skipUpdateNullProps = false)
        {
            return UpdateOrInsertObject(mongoDbContext, obj, Query.EQ("_id", BsonValue.Create(id)), skipUpdateNullProps);
        }

        /// <summary>
        /// Sets every top-level field of the serialized object with $set under an upsert, so a
        /// missing document is created from the query plus those fields. With skipUpdateNullProps
        /// true, BSON null fields are left out and keep their stored values; for example, an object
        /// with Name null and Age 5 sets only Age. Returns the Ok flag of the write.
        /// </summary>
        public static bool UpdateOrInsertObject<T>(this MongoDbContext mongoDbContext,T obj, IMongoQuery query, bool skipUpdateNullProps = false)
        {
            var mongoCollection = typeof (T).Name;
            var collection = mongoDbContext.MongoDbDataBase.GetCollection(mongoCollection);
            var bsonDocument = obj.ToBsonDocument();
            var update = new UpdateBuilder();
            UpdateFlags updateFlags = UpdateFlags.Upsert;
            foreach (var value in bsonDocument)
            {
                if ((value.Value == null || value.Value.IsBsonNull) && skipUpdateNullProps)
                    continue;

                update.Set(value.Name, value.Value);
            }
            return collection.Update(query, update, updateFlags).Ok;
        }


        /// <summary>
        /// The id is compared as a BSON string, so documents whose _id is an ObjectId or a number
        /// do not match. The returned Ok flag can be true even when nothing was removed.
        /// </summary>
        public static bool DeleteObject<T>(this MongoDbContext mongoDbContext, string id)
        {
            var mongoCollection = typeof(T).Name;
            var collection = mongoDbContext.MongoDbDataBase.GetCollection(mongoCollection);
            IMongoQuery query = Query.EQ("_id",id);
            var resultado = collection.Remove(query);
            return resultado.Ok;
        }

        /// <summary>
        /// Returns a LINQ query on the driver's provider; nothing runs until it is enumerated.
        /// </summary>
        public static IQueryable<T> Listing<T>(this MongoDbContext mongoDbContext)
        {
            var mongoCollection = typeof(T).Name;
            return mongoDbContext.MongoDbDataBase.GetCollection<T>(mongoCollection).AsQueryable();
        }

        public static IQueryable<T> Listing<T>(this MongoDbContext mongoDbContext, string collectionName)
        {
          return mongoDbContext.MongoDbDataBase.GetCollection<T>(collectionName).AsQueryable();
        }

        public static IQueryable<T> ListingByQuery<T>(this MongoDbContext mongoDbContext, IMongoQuery findOneQuery)
        {
            var mongoCollection = typeof(T).Name;
            // Find runs the query, and AsQueryable only wraps the cursor. Any further LINQ
            // operators therefore run in memory over the returned documents.
            return mongoDbContext.MongoDbDataBase.GetCollection<T>(mongoCollection).Find(findOneQuery).AsQueryable();
        }

        public static T Get<T>(this MongoDbContext mongoDbContext, object id)
        {
           return Get<T>(mongoDbContext,Query.EQ("_id", BsonValue.Create(id)));
        }

        public static T GetByCompanyId<T>(this MongoDbContext mongoDbContext, int id)
        {
            // Matches CompanyId as an integer, so a document that stores it as a string is not
            // found.
            return Get<T>(mongoDbContext, Query.EQ("CompanyId", BsonValue.Create(id)));
        }

        public static T Get<T>(this MongoDbContext mongoDbContext, IMongoQuery findOneQuery)
        {
            var mongoCollection = typeof (T).Name;
            // FindOne returns the default of T, null for classes, when nothing matches.
            return mongoDbContext.MongoDbDataBase.GetCollection<T>(mongoCollection).FindOne(findOneQuery);
        }

        public static T Get<T>(this MongoDbContext mongoDbContext, IMongoQuery findOneQuery, string domain)
        {
            // Here domain is the collection name, not the database name.
            return mongoDbContext.MongoDbDataBase.GetCollection<T>(domain).FindOne(findOneQuery);
        }

       
    }
}
