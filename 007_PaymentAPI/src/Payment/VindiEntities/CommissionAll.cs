/*
 * Plain data holder for a commission summary row: a sales name, a contract count and three decimal
 * money amounts, with no logic.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Payment.VindiEntities
{
    public class CommissionAll
    {
        public int Id { get; set; }
        public String NameSales { get; set; }
        public int QuantContract { get; set; }        
        public decimal BillingValue { get; set; }
        public decimal MonthlyPayment { get; set; }
        public decimal CommissionValue { get; set; }
    }
}
