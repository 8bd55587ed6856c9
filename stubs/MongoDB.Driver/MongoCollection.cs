// Stand-in replacement of the legacy MongoDB driver API (1.x) for this project: collections,
// cursors and the legacy LINQ entry point. A collection is one file of BSON documents
// (<data folder>/<server>/<database>/<collection>.bson, its index names in <collection>.indexes);
// every operation reads it, and writes it back, under a file lock, so processes share the data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Driver.Builders;

namespace MongoDB.Driver
{
    public class WriteConcernResult
    {
        internal WriteConcernResult(long documentsAffected, bool updatedExisting)
        {
            Response = new BsonDocument { { "ok", 1 }, { "n", documentsAffected }, { "updatedExisting", updatedExisting } };
        }

        public bool Ok
        {
            get { return Response["ok"].ToBoolean(); }
        }

        public BsonDocument Response { get; private set; }
    }

    public abstract class MongoCollection
    {
        private static readonly object ProcessLock = new object();
        private readonly string dataFile;
        private readonly string indexFile;

        internal MongoCollection(string path)
        {
            dataFile = path + ".bson";
            indexFile = path + ".indexes";
        }

        public long Count()
        {
            return Count(null);
        }

        public long Count(IMongoQuery query)
        {
            return Use(false, documents => documents.LongCount(d => Matching.Matches(query, d)));
        }

        /// <summary>Distinct values of the field among the matching documents; array fields give their elements.</summary>
        public IEnumerable<BsonValue> Distinct(string key, IMongoQuery query)
        {
            var values = new List<BsonValue>();
            foreach (var document in Select(query, null, 0, 0))
            {
                BsonValue value;
                if (!document.TryGetValue(key, out value))
                    continue;
                foreach (var item in value.IsBsonArray ? value.AsBsonArray : new BsonArray { value })
                {
                    if (!values.Any(v => Matching.Equal(v, item)))
                        values.Add(item);
                }
            }
            return values;
        }

        public MongoCursor<TDocument> FindAs<TDocument>(IMongoQuery query)
        {
            return new MongoCursor<TDocument>(this, query);
        }

        public MongoCursor FindAs(Type documentType, IMongoQuery query)
        {
            return new MongoCursor(this, query, documentType);
        }

        public MongoCursor<TDocument> FindAllAs<TDocument>()
        {
            return FindAs<TDocument>(null);
        }

        public TDocument FindOneAs<TDocument>(IMongoQuery query)
        {
            return FindAs<TDocument>(query).SetLimit(1).FirstOrDefault();
        }

        /// <summary>Assigns a missing id the way the driver does; a second document with the same _id is refused.</summary>
        public WriteConcernResult Insert<TNominalType>(TNominalType document)
        {
            return InsertBatch(new[] { document }).Single();
        }

        public IEnumerable<WriteConcernResult> InsertBatch<TNominalType>(IEnumerable<TNominalType> documents)
        {
            var added = documents.Select(ToStoredDocument).ToList();
            return Use(true, stored =>
            {
                foreach (var document in added)
                {
                    // A duplicate _id throws InvalidOperationException before the write-back runs,
                    // so none of the batch is stored; the driver throws a WriteConcernException
                    // instead, and the server keeps the documents inserted before the duplicate.
                    if (stored.Any(d => Matching.Equal(d["_id"], document["_id"])))
                        throw new InvalidOperationException("E11000 duplicate key error: _id " + document["_id"] + " already exists.");
                    stored.Add(document);
                }
                return added.Select(d => new WriteConcernResult(0, false)).ToList();
            });
        }

        /// <summary>Removes every matching document.</summary>
        public WriteConcernResult Remove(IMongoQuery query)
        {
            return Use(true, documents => new WriteConcernResult(documents.RemoveAll(d => Matching.Matches(query, d)), false));
        }

        public WriteConcernResult Update(IMongoQuery query, IMongoUpdate update)
        {
            return Update(query, update, UpdateFlags.None);
        }

        /// <summary>Updates the first matching document; with Upsert and no match, inserts the query's equality fields plus the update.</summary>
        public WriteConcernResult Update(IMongoQuery query, IMongoUpdate update, UpdateFlags flags)
        {
            var builder = (UpdateBuilder)update;
            return Use(true, documents =>
            {
                var existing = documents.FirstOrDefault(d => Matching.Matches(query, d));
                if (existing != null)
                {
                    Matching.Apply(builder, existing, false);
                    return new WriteConcernResult(1, true);
                }
                if ((flags & UpdateFlags.Upsert) == 0)
                    return new WriteConcernResult(0, false);
                var created = Matching.Seed(query);
                Matching.Apply(builder, created, true);
                if (!created.Contains("_id"))
                    created.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
                documents.Add(created);
                return new WriteConcernResult(1, false);
            });
        }

        public void Drop()
        {
            Use(true, documents =>
            {
                documents.Clear();
                File.Delete(indexFile);
                return 0;
            });
            File.Delete(dataFile);
        }

        /// <summary>Records the index under the server's name for it, e.g. "Date_-1"; the file store needs no index to search.</summary>
        public void CreateIndex(IMongoIndexKeys keys)
        {
            // Only the index name is appended to the .indexes file. Unlike the server, this builds
            // no index and enforces no uniqueness.
            string name = string.Join("_", ((IndexKeysBuilder)keys).Keys.Select(k => k.Name + "_" + k.Value));
            Use(true, documents =>
            {
                if (!IndexExistsByName(name))
                    File.AppendAllText(indexFile, name + Environment.NewLine);
                return 0;
            });
        }

        public bool IndexExistsByName(string indexName)
        {
            // Only names recorded by CreateIndex are listed, so the _id_ index that the server
            // always has is reported missing here.
            return File.Exists(indexFile) && File.ReadAllLines(indexFile).Contains(indexName);
        }

        internal List<BsonDocument> Select(IMongoQuery query, IMongoSortBy sortBy, int skip, int limit)
        {
            return Use(false, documents =>
            {
                IEnumerable<BsonDocument> found = documents.Where(d => Matching.Matches(query, d));
                if (sortBy != null)
                    found = found.OrderBy(d => d, new SortComparer(((SortByBuilder)sortBy).Keys));
                found = found.Skip(skip);
                return (limit > 0 ? found.Take(limit) : found).ToList();
            });
        }

        private static BsonDocument ToStoredDocument<TNominalType>(TNominalType document)
        {
            var idProvider = BsonSerializer.LookupSerializer(document.GetType()) as IBsonIdProvider;
            object id;
            Type idType;
            IIdGenerator idGenerator;
            if (idProvider != null && idProvider.GetDocumentId(document, out id, out idType, out idGenerator)
                && idGenerator != null && idGenerator.IsEmpty(id))
            {
                idProvider.SetDocumentId(document, idGenerator.GenerateId(null, document));
            }
            var stored = document.ToBsonDocument(typeof(TNominalType));
            if (!stored.Contains("_id"))
                stored.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            return stored;
        }

        /// <summary>Runs the action on the collection's documents under a lock held against this and other processes; writes them back when asked.</summary>
        private TResult Use<TResult>(bool write, Func<List<BsonDocument>, TResult> action)
        {
            lock (ProcessLock)
            {
                if (!write && !File.Exists(dataFile))
                    return action(new List<BsonDocument>());
                Directory.CreateDirectory(Path.GetDirectoryName(dataFile));
                using (var stream = new FileStream(dataFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
                {
                    for (int attempt = 0; ; attempt++)
                    {
                        try
                        {
                            stream.Lock(0, long.MaxValue);
                            break;
                        }
                        catch (IOException) when (attempt < 600)
                        {
                            Thread.Sleep(50);
                        }
                    }
                    var documents = Read(stream);
                    var result = action(documents);
                    if (write)
                    {
                        stream.SetLength(0);
                        foreach (var document in documents)
                        {
                            var bytes = document.ToBson();
                            stream.Write(bytes, 0, bytes.Length);
                        }
                        stream.Flush();
                    }
                    stream.Unlock(0, long.MaxValue);
                    return result;
                }
            }
        }

        private static List<BsonDocument> Read(Stream stream)
        {
            var bytes = new byte[stream.Length];
            stream.Position = 0;
            for (int read = 0; read < bytes.Length; )
                read += stream.Read(bytes, read, bytes.Length - read);
            var documents = new List<BsonDocument>();
            for (int offset = 0; offset < bytes.Length; )
            {
                int length = BitConverter.ToInt32(bytes, offset);
                using (var document = new MemoryStream(bytes, offset, length))
                    documents.Add(BsonSerializer.Deserialize<BsonDocument>(document));
                offset += length;
            }
            return documents;
        }

        private class SortComparer : IComparer<BsonDocument>
        {
            private readonly BsonDocument keys;

            public SortComparer(BsonDocument keys)
            {
                this.keys = keys;
            }

            public int Compare(BsonDocument x, BsonDocument y)
            {
                foreach (var key in keys)
                {
                    int order = x.GetValue(key.Name, BsonNull.Value).CompareTo(y.GetValue(key.Name, BsonNull.Value)) * key.Value.ToInt32();
                    if (order != 0)
                        return order;
                }
                return 0;
            }
        }
    }

    public class MongoCollection<TDefaultDocument> : MongoCollection
    {
        internal MongoCollection(string path) : base(path)
        {
        }

        public MongoCursor<TDefaultDocument> Find(IMongoQuery query)
        {
            return FindAs<TDefaultDocument>(query);
        }

        public MongoCursor<TDefaultDocument> FindAll()
        {
            return FindAllAs<TDefaultDocument>();
        }

        public TDefaultDocument FindOne(IMongoQuery query)
        {
            return FindOneAs<TDefaultDocument>(query);
        }
    }

    /// <summary>Runs the query each time it is enumerated, with the sort, skip and limit set on it.</summary>
    public class MongoCursor : IEnumerable
    {
        private readonly MongoCollection collection;
        private readonly IMongoQuery query;
        private readonly Type documentType;
        internal int Skip;
        internal int Limit;
        internal IMongoSortBy SortBy;

        internal MongoCursor(MongoCollection collection, IMongoQuery query, Type documentType)
        {
            this.collection = collection;
            this.query = query;
            this.documentType = documentType;
        }

        internal IEnumerable<BsonDocument> Documents()
        {
            return collection.Select(query, SortBy, Skip, Limit);
        }

        public IEnumerator GetEnumerator()
        {
            return Documents().Select(d => BsonSerializer.Deserialize(d, documentType)).GetEnumerator();
        }
    }

    /// <summary>
    /// The setters can be called at any time here, even after enumeration, because each enumeration
    /// reruns the query; the driver freezes a cursor once it is enumerated and throws
    /// InvalidOperationException on later changes.
    /// </summary>
    public class MongoCursor<TDocument> : MongoCursor, IEnumerable<TDocument>
    {
        internal MongoCursor(MongoCollection collection, IMongoQuery query) : base(collection, query, typeof(TDocument))
        {
        }

        public MongoCursor<TDocument> SetSkip(int skip)
        {
            Skip = skip;
            return this;
        }

        /// <summary>0 means no limit.</summary>
        public MongoCursor<TDocument> SetLimit(int limit)
        {
            Limit = limit;
            return this;
        }

        public MongoCursor<TDocument> SetSortOrder(IMongoSortBy sortBy)
        {
            SortBy = sortBy;
            return this;
        }

        public new IEnumerator<TDocument> GetEnumerator()
        {
            return Documents().Select(d => BsonSerializer.Deserialize<TDocument>(d)).GetEnumerator();
        }
    }
}

namespace MongoDB.Driver.Linq
{
    /// <summary>LINQ to objects over the collection's documents, read when the query is enumerated.</summary>
    public static class LinqExtensionMethods
    {
        /// <summary>
        /// Expressions that the driver's LINQ provider rejects with NotSupportedException still run
        /// here, since they are evaluated as LINQ to objects.
        /// </summary>
        public static IQueryable<T> AsQueryable<T>(this MongoCollection collection)
        {
            return Queryable.AsQueryable(collection.FindAllAs<T>());
        }

        public static IQueryable<T> AsQueryable<T>(this MongoCollection<T> collection)
        {
            return Queryable.AsQueryable(collection.FindAllAs<T>());
        }
    }
}
