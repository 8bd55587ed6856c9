// Stand-in replacement of the legacy MongoDB driver API (1.x) for this project: evaluates queries
// and updates on stored documents the way the server does for the operators this project uses.
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver.Builders;

namespace MongoDB.Driver
{
    internal static class Matching
    {
        public static bool Matches(IMongoQuery query, BsonDocument document)
        {
            if (query == null)
                return true;
            var predicate = query as PredicateQuery;
            return predicate != null ? predicate.Test(document) : MatchesFilter((BsonDocument)query, document);
        }

        /// <summary>Every element of the filter must hold (implicit AND).</summary>
        private static bool MatchesFilter(BsonDocument filter, BsonDocument document)
        {
            foreach (var element in filter)
            {
                bool holds;
                if (element.Name == "$and")
                    holds = element.Value.AsBsonArray.All(part => MatchesFilter(part.AsBsonDocument, document));
                else if (element.Name == "$or")
                    holds = element.Value.AsBsonArray.Any(part => MatchesFilter(part.AsBsonDocument, document));
                else
                    holds = FieldMatches(document.GetValue(element.Name, null), element.Value);
                if (!holds)
                    return false;
            }
            return true;
        }

        /// <summary>actual is null when the document lacks the field.</summary>
        private static bool FieldMatches(BsonValue actual, BsonValue condition)
        {
            if (IsOperatorDocument(condition))
                return condition.AsBsonDocument.All(op => OperatorMatches(actual, op.Name, op.Value));
            if (condition.IsBsonRegularExpression)
            {
                var regex = condition.AsBsonRegularExpression.ToRegex();
                return Candidates(actual).Any(v => v.IsString && regex.IsMatch(v.AsString));
            }
            return Equal(actual, condition);
        }

        private static bool OperatorMatches(BsonValue actual, string op, BsonValue value)
        {
            switch (op)
            {
                case "$eq": return Equal(actual, value);
                case "$ne": return !Equal(actual, value);
                case "$in": return value.AsBsonArray.Any(v => Equal(actual, v));
                case "$gt": return Candidates(actual).Any(v => Comparable(v, value) && v.CompareTo(value) > 0);
                case "$gte": return Candidates(actual).Any(v => Comparable(v, value) && v.CompareTo(value) >= 0);
                case "$lt": return Candidates(actual).Any(v => Comparable(v, value) && v.CompareTo(value) < 0);
                case "$lte": return Candidates(actual).Any(v => Comparable(v, value) && v.CompareTo(value) <= 0);
                // Only these seven operators are evaluated; others such as $nin or $exists throw
                // NotSupportedException here, though the server supports them.
                default: throw new NotSupportedException("Query operator " + op + " is not supported.");
            }
        }

        /// <summary>Equal values, an array holding the value, or a missing field for null.</summary>
        internal static bool Equal(BsonValue actual, BsonValue expected)
        {
            if (actual == null)
                return expected.IsBsonNull;
            return Same(actual, expected) || (actual.IsBsonArray && actual.AsBsonArray.Any(v => Same(v, expected)));
        }

        private static bool Same(BsonValue a, BsonValue b)
        {
            return Comparable(a, b) && a.CompareTo(b) == 0;
        }

        /// <summary>Numbers compare with numbers, every other value only with its own type.</summary>
        private static bool Comparable(BsonValue a, BsonValue b)
        {
            return (a.IsNumeric && b.IsNumeric) || a.BsonType == b.BsonType;
        }

        /// <summary>The value itself and, for an array, each of its elements.</summary>
        private static IEnumerable<BsonValue> Candidates(BsonValue actual)
        {
            if (actual == null)
                return Enumerable.Empty<BsonValue>();
            return actual.IsBsonArray ? actual.AsBsonArray.Concat(new[] { actual }) : new[] { actual };
        }

        private static bool IsOperatorDocument(BsonValue value)
        {
            return value.IsBsonDocument && value.AsBsonDocument.ElementCount > 0 && value.AsBsonDocument.GetElement(0).Name.StartsWith("$");
        }

        /// <summary>The document an upsert starts from: the query's equality fields (incl. _id), also inside $and.</summary>
        public static BsonDocument Seed(IMongoQuery query)
        {
            var seed = new BsonDocument();
            var filter = query as BsonDocument;
            if (filter != null)
                AddEqualities(filter, seed);
            return seed;
        }

        private static void AddEqualities(BsonDocument filter, BsonDocument seed)
        {
            foreach (var element in filter)
            {
                if (element.Name == "$and")
                {
                    foreach (var part in element.Value.AsBsonArray)
                        AddEqualities(part.AsBsonDocument, seed);
                }
                else if (IsOperatorDocument(element.Value))
                {
                    BsonValue value;
                    if (!element.Name.StartsWith("$") && element.Value.AsBsonDocument.TryGetValue("$eq", out value))
                        seed.Set(element.Name, value);
                }
                else if (!element.Name.StartsWith("$") && !element.Value.IsBsonRegularExpression)
                {
                    seed.Set(element.Name, element.Value);
                }
            }
        }

        /// <summary>Applies $set/$setOnInsert/$addToSet/$pull/$push, or replaces the whole document keeping its _id.</summary>
        public static void Apply(UpdateBuilder update, BsonDocument document, bool inserting)
        {
            if (!update.Document.Names.Any(n => n.StartsWith("$")))
            {
                BsonValue id = document.GetValue("_id", null);
                document.Clear();
                document.AddRange(update.Document);
                if (id != null && !document.Contains("_id"))
                    document.InsertAt(0, new BsonElement("_id", id));
                return;
            }
            foreach (var operation in update.Document)
            {
                foreach (var field in operation.Value.AsBsonDocument)
                {
                    switch (operation.Name)
                    {
                        case "$set":
                            document.Set(field.Name, field.Value);
                            break;
                        case "$setOnInsert":
                            if (inserting)
                                document.Set(field.Name, field.Value);
                            break;
                        // A value of the form { $each: [...] } is added as one element here,
                        // whereas the server adds each listed item separately.
                        case "$addToSet":
                            var set = ArrayField(document, field.Name);
                            if (!set.Any(v => Same(v, field.Value)))
                                set.Add(field.Value);
                            break;
                        case "$push":
                            ArrayField(document, field.Name).Add(field.Value);
                            break;
                        // Only elements equal to the given value are removed; a condition such as
                        // { $gte: 6 }, which the server applies as a query on the elements, is
                        // compared here as a plain value.
                        case "$pull":
                            if (document.Contains(field.Name))
                            {
                                var array = ArrayField(document, field.Name);
                                for (int i = array.Count - 1; i >= 0; i--)
                                {
                                    if (Same(array[i], field.Value))
                                        array.RemoveAt(i);
                                }
                            }
                            break;
                        default:
                            // Operators such as $inc or $unset throw here, though the server
                            // applies them.
                            throw new NotSupportedException("Update operator " + operation.Name + " is not supported.");
                    }
                }
            }
        }

        private static BsonArray ArrayField(BsonDocument document, string name)
        {
            if (!document.Contains(name))
                document.Add(name, new BsonArray());
            if (!document[name].IsBsonArray)
                throw new InvalidOperationException("Cannot apply an array update to non-array field " + name + ".");
            return document[name].AsBsonArray;
        }
    }
}
