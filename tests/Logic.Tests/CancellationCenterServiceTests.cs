/*
 * Tests CancellationCenterService on two cancelled companies, one with an NFe plan worth 450 and
 * one without. NewCompany saves the company, then the plan, then the CompanyContractPlan linking
 * them. It saves after each step so the generated ids exist before they are used. Two saves for
 * the same company check that cancellation records are merged, and two list filters check matching
 * and the plan-value sum.
 */
using System;
using System.Linq;
using Logic.Cancellation;
using Logic.Data;
using Xunit;

namespace Logic.Tests
{
    public class CancellationCenterServiceTests
    {
        private static Company NewCompany(CofreEntities db, string cnpj, decimal? nfeValue)
        {
            var company = new Company { SocialName = "Company " + cnpj, CNPJorCPF = cnpj, RegistrationDate = DateTime.Now, CancelledDate = DateTime.Now };
            db.Companies.Add(company);
            db.SaveChanges();
            if (nfeValue != null)
            {
                var plan = new NfePlan { Value = nfeValue.Value, ContractedDate = DateTime.Now, RefreshDate = DateTime.Now, LastReadjust = DateTime.Now };
                db.NfePlans.Add(plan);
                db.SaveChanges();
                db.CompanyContractPlans.Add(new CompanyContractPlan { CompanyID = company.CompanyID, NfePlanID = plan.NfePlanID });
                db.SaveChanges();
            }
            return company;
        }

        [SkippableFact]
        public void CancellationIsSavedThenMergedAndListed()
        {
            LogicDatabase.Ensure();
            var db = new CofreEntities();
            var first = NewCompany(db, "90111222000100", 450m);
            var second = NewCompany(db, "90111222000200", null);
            var service = new CancellationCenterService(new CofreEntities());
            string comments;

            // The first record for this company has status 10 and a note ending in ". ", which the
            // second save builds on.
            Assert.True(service.SaveOrUpdateCompanyCancellation(new CompanyCancellation { CompanyID = first.CompanyID, ObsReasonCancelled = "price. ", Status = 10, LastUpdated = DateTime.Now }, out comments));
            Assert.True(service.SaveOrUpdateCompanyCancellation(new CompanyCancellation { CompanyID = first.CompanyID, ObsReasonCancelled = "called back", Status = 20, ReasonCancelled = "Price" }, out comments));
            // The second save for the same company updates the existing record. Status and reason
            // are replaced, and the new note is appended to the old one, giving "price. called
            // back".
            Assert.Equal("price. called back", comments);
            Assert.True(service.SaveOrUpdateCompanyCancellation(new CompanyCancellation { CompanyID = second.CompanyID, Status = 20, ReasonCancelled = "Price", LastUpdated = DateTime.Now }, out comments));

            // Read through a new service and context, so the merged values come from the database.
            var stored = new CancellationCenterService(new CofreEntities()).GetCompanyCanceledByID(first.CompanyID);
            Assert.Equal(20, stored.Status);
            Assert.Equal("Price", stored.ReasonCancelled);

            decimal sum;
            // The punctuated Cnpj filter "90.111.222/000" still matches both companies. Sum adds
            // their NFe plan values, 450 for the first and nothing for the second, giving 450.
            var listed = service.ListCompany(new ReportCompanyCanceled { Cnpj = "90.111.222/000", Status = "20", Reason = "Price" }, out sum).ToList();
            Assert.Equal(2, listed.Count);
            Assert.Equal(450m, sum);
            // Status 10 matches neither company, because the first one's status was replaced by
            // 20. An empty result gives a sum of 0.
            Assert.Empty(service.ListCompany(new ReportCompanyCanceled { Cnpj = "90111222", Status = "10" }, out sum));
            Assert.Equal(0m, sum);
        }
    }
}
