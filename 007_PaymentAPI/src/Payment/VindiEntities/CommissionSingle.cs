/*
 * Plain data holder for one commission entry per company, pairing a contract value with its
 * commission.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using MongoDB.Bson.Serialization.Attributes;

namespace Payment.VindiEntities
{
    public class CommissionSingle
    {
        public String CompanyName { get; set; }
        public String CNPJ { get; set; }
        /// <summary>
        /// Nullable, so a missing creation date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? DateCreate { get; set; }        
        public decimal ContractValue { get; set; }
        public decimal CommissionValue { get; set; }
    }
}
