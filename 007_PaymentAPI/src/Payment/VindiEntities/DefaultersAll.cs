/*
 * Plain data holder for an overdue billing record with creation and due dates, payment method,
 * status and value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MongoDB.Bson.Serialization.Attributes;


namespace Payment.VindiEntities
{
    public class DefaultersAll
    {
        /// <summary>
        /// BsonId stores this integer as the MongoDB document's _id key.
        /// </summary>
        [BsonId]
        public int Id { get; set; }
        public DateTime DateCreate { get; set; }
        public String PaymentMethod { get; set; }
        public DateTime DateDue { get; set; }
        public String Status { get; set; }
        public double BillingValue { get; set; }
    }
}
