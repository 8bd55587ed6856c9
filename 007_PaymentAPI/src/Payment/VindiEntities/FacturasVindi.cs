/*
 * Plain data holder for an invoice row with dates, customer name, payment method, status and an
 * amount kept as text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MongoDB.Bson.Serialization.Attributes;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Payment.VindiEntities
{
    public class FacturasVindi
    {
        public int Id { get; set; }
        public DateTime DateCreate { get; set; }        
        public String Name { get; set; }
        public String PaymentMethod { get; set; }        
        public DateTime DateVenc { get; set; }        
        /// <summary>
        /// Held as a string, so sums or comparisons need parsing into a number first.
        /// </summary>
        public String Value { get; set; }
        public String Status { get; set; }
    }
}
