/*
 * Keeps one post-sales record per company: each call loads it through GetOrCreate, which creates
 * the record and adds it to the context when absent, then changes it and saves at once.
 * AddCompanyPostSales appends to both texts and overwrites the rating and the note, while
 * AddObsCompanyPostSales changes only the note.
 */
using System;
using System.Linq;
using Logic.Data;

namespace Logic.Users
{
    /// <summary>
    /// One post-sales record per company: the log and the plain text grow with each contact, the rating is the last.
    /// </summary>
    public class PostSalesService : IPostSalesService
    {
        private readonly CofreEntities context;

        public PostSalesService(CofreEntities Context)
        {
            context = Context;
        }

        public void AddCompanyPostSales(int companyId, string postSalesLog, string postSalesTextOnly, int rating, string obs)
        {
            var postSale = GetOrCreate(companyId);
            // Appending to a new record's null text gives just the new text, since C# string
            // concatenation treats null as empty.
            postSale.PostSalesLog += postSalesLog;
            postSale.PostSalesTextOnly += postSalesTextOnly;
            postSale.Rating = rating;
            postSale.Obs = obs;
            postSale.LastUpdated = DateTime.Now;
            context.SaveChanges();
        }

        public void AddObsCompanyPostSales(int companyId, string obs)
        {
            var postSale = GetOrCreate(companyId);
            postSale.Obs = obs;
            postSale.LastUpdated = DateTime.Now;
            context.SaveChanges();
        }

        public CompanyPostSale GetPostSalesLog(int compId)
        {
            return context.CompanyPostSales.FirstOrDefault(i => i.CompanyID == compId);
        }

        private CompanyPostSale GetOrCreate(int companyId)
        {
            var postSale = GetPostSalesLog(companyId);
            // A new record is only added to the context here; it reaches the database with the
            // caller's SaveChanges.
            if (postSale == null)
            {
                postSale = new CompanyPostSale { CompanyID = companyId };
                context.CompanyPostSales.Add(postSale);
            }
            return postSale;
        }
    }
}
