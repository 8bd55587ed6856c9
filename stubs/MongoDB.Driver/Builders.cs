// Stand-in replacement of the legacy MongoDB driver API (1.x) for this project: queries, updates,
// sort and index keys. Queries and updates are kept as the BSON documents the server would get
// (Query<T>.Where as a predicate on the deserialized document); Matching.cs evaluates them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver.Builders;

namespace MongoDB.Driver
{
    public interface IMongoQuery
    {
    }

    public interface IMongoUpdate
    {
    }

    public interface IMongoSortBy
    {
    }

    public interface IMongoIndexKeys
    {
    }

    [Flags]
    public enum UpdateFlags
    {
        None = 0,
        Upsert = 1
    }

    public class QueryDocument : BsonDocument, IMongoQuery
    {
        public QueryDocument(BsonDocument document) : base(document.Elements)
        {
        }

        public QueryDocument(string name, BsonValue value) : base(name, value)
        {
        }
    }

    /// <summary>A query that tests each stored document with a predicate (Query&lt;T&gt;.Where, or an And/Or holding one).</summary>
    internal class PredicateQuery : IMongoQuery
    {
        internal readonly Func<BsonDocument, bool> Test;

        internal PredicateQuery(Func<BsonDocument, bool> test)
        {
            Test = test;
        }
    }
}

namespace MongoDB.Driver.Builders
{
    public static class Query
    {
        public static IMongoQuery EQ(string name, BsonValue value)
        {
            return new QueryDocument(name, value);
        }

        public static IMongoQuery GTE(string name, BsonValue value)
        {
            return new QueryDocument(name, new BsonDocument("$gte", value));
        }

        public static IMongoQuery Matches(string name, BsonRegularExpression regex)
        {
            return new QueryDocument(name, regex);
        }

        /// <summary>Null parts are left out; with no part left the query matches every document.</summary>
        public static IMongoQuery And(params IMongoQuery[] queries)
        {
            return Combine("$and", queries);
        }

        public static IMongoQuery Or(IEnumerable<IMongoQuery> queries)
        {
            return Combine("$or", queries);
        }

        private static IMongoQuery Combine(string op, IEnumerable<IMongoQuery> queries)
        {
            var parts = queries.Where(q => q != null).ToList();
            if (parts.Count == 1)
                return parts[0];
            if (parts.Count == 0)
                return new QueryDocument(new BsonDocument());
            if (parts.Any(q => q is PredicateQuery))
            {
                if (op == "$and")
                    return new PredicateQuery(d => parts.All(q => Matching.Matches(q, d)));
                return new PredicateQuery(d => parts.Any(q => Matching.Matches(q, d)));
            }
            return new QueryDocument(op, new BsonArray(parts.Cast<QueryDocument>()));
        }
    }

    public static class Query<TDocument>
    {
        /// <summary>Array field contains the value.</summary>
        public static IMongoQuery EQ<TValue>(Expression<Func<TDocument, IEnumerable<TValue>>> memberExpression, TValue value)
        {
            Expression body = memberExpression.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            string memberName = ((MemberExpression)body).Member.Name;
            var memberMap = BsonClassMap.LookupClassMap(typeof(TDocument)).GetMemberMap(memberName);
            return Query.EQ(memberMap == null ? memberName : memberMap.ElementName, BsonValue.Create(value));
        }

        /// <summary>
        /// The stub compiles the expression and runs any C# on each deserialized document, whereas
        /// the driver translates it into a server query and throws NotSupportedException for
        /// expressions it cannot translate.
        /// </summary>
        public static IMongoQuery Where(Expression<Func<TDocument, bool>> expression)
        {
            var predicate = expression.Compile();
            return new PredicateQuery(d => predicate(BsonSerializer.Deserialize<TDocument>(d)));
        }
    }

    public static class Update
    {
        public static UpdateBuilder Set(string name, BsonValue value)
        {
            return new UpdateBuilder().Set(name, value);
        }

        /// <summary>The whole stored document is replaced by this one (its _id is kept).</summary>
        public static IMongoUpdate Replace<TNominalType>(TNominalType document)
        {
            return new UpdateBuilder(document.ToBsonDocument());
        }

        /// <summary>
        /// The value is serialized to a BsonDocument at once here, whereas the driver wraps it in a
        /// BsonDocumentWrapper that is serialized only when the update is sent, so later changes to
        /// the object are not seen here.
        /// </summary>
        public static UpdateBuilder PushWrapped<T>(string name, T value)
        {
            return new UpdateBuilder().Operation("$push", name, value.ToBsonDocument());
        }
    }

    public class UpdateBuilder : IMongoUpdate
    {
        /// <summary>{ $set: {…}, $addToSet: {…}, … }, or a whole replacement document (no $ names).</summary>
        internal readonly BsonDocument Document;

        public UpdateBuilder() : this(new BsonDocument())
        {
        }

        internal UpdateBuilder(BsonDocument document)
        {
            Document = document;
        }

        public UpdateBuilder Set(string name, BsonValue value)
        {
            return Operation("$set", name, value);
        }

        public UpdateBuilder SetOnInsert(string name, BsonValue value)
        {
            return Operation("$setOnInsert", name, value);
        }

        public UpdateBuilder AddToSet(string name, BsonValue value)
        {
            return Operation("$addToSet", name, value);
        }

        public UpdateBuilder Pull(string name, BsonValue value)
        {
            return Operation("$pull", name, value);
        }

        internal UpdateBuilder Operation(string op, string name, BsonValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (!Document.Contains(op))
                Document.Add(op, new BsonDocument());
            Document[op].AsBsonDocument.Set(name, value);
            return this;
        }
    }

    /// <summary>
    /// Only Descending exists in this stub; the driver's SortByBuilder also offers Ascending.
    /// </summary>
    public class SortByBuilder : IMongoSortBy
    {
        internal readonly BsonDocument Keys = new BsonDocument();

        public SortByBuilder Descending(params string[] keys)
        {
            foreach (var key in keys)
                Keys.Set(key, -1);
            return this;
        }
    }

    /// <summary>
    /// Only Descending exists in this stub; the driver's IndexKeysBuilder also offers Ascending.
    /// </summary>
    public class IndexKeysBuilder : IMongoIndexKeys
    {
        internal readonly BsonDocument Keys = new BsonDocument();

        public IndexKeysBuilder Descending(params string[] names)
        {
            foreach (var name in names)
                Keys.Set(name, -1);
            return this;
        }
    }
}
