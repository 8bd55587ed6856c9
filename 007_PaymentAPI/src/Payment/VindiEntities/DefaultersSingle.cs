/*
 * Plain data holder for a company's overdue billing record, keyed for MongoDB storage.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MongoDB.Bson.Serialization.Attributes;

namespace Payment.VindiEntities
{
    public class DefaultersSingle
    {
        /// <summary>
        /// BsonId maps this integer to the MongoDB _id field.
        /// </summary>
        [BsonId]
        public int Id { get; set; }
        public String CompanyName { get; set; }
        public String CNPJ { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateCreate { get; set; }
        public String Status { get; set; }
        public DateTime DateDue { get; set; }
        public double BillingValue { get; set; }
    }
}
