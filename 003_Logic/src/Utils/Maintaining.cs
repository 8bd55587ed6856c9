/*
 * Sets or clears a company's ExceedLimits flag by comparing this month's usage with the limits of
 * its first contract plan. DisabledCompaniesThatExceedLimits decides the outcome, and
 * ExceedLimitsCompany writes it with a raw UPDATE against the database named in the context's
 * connection string. A helper splits the company's administrator emails into one main recipient
 * and a semicolon-joined CC list.
 */
using Logic.Data;
using Logic.Infrastructure;
using Logic.Usage;
using Logic.Users;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Logic.Utils
{
    public class Maintaining:IMaintaining
    {
        /// <summary>
        /// Used both to read plans and to get the connection string for the raw update.
        /// </summary>
        private readonly CofreEntities context;

        public Maintaining(CofreEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Checks run in order and the first one that matches marks the company as exceeding. A
        /// company with no contract plan is marked. Otherwise it is marked if space used is above
        /// FileStorageMB, if the XML count is above XmlStorage, or if downloaded XML is above the
        /// NFE plan's XmlQuantity. If no check matches, or any step throws, the flag is cleared.
        /// </summary>
        public void DisabledCompaniesThatExceedLimits(Company comp)
        {
            try
            {
                var LastPlanHired = comp.CompanyContractPlans;

                if (LastPlanHired.Count == 0)
                {
                    ExceedLimitsCompany(comp.CompanyID, comp.SocialName, false);
                    return;
                }

                var CofrePlanId = LastPlanHired.FirstOrDefault()?.CofrePlanID;
                CofrePlan CofrePlan = null;
                if (CofrePlanId != null)
                {
                    CofrePlan = context.CofrePlans.FirstOrDefault(
                                    i => i.CofrePlanID == CofrePlanId);
                }

                // When this is null, no limit is checked and the flag ends up cleared.
                var UsageByMonth = IoC.Resolve<IUsageService>().GetUsageByMonthForClient(comp.CompanyID, DateTime.Now);

                if (UsageByMonth != null)
                {
                    if (CofrePlan != null)
                    {
                        if (UsageByMonth.SpaceUsed > CofrePlan.FileStorageMB ||
                            UsageByMonth.NumOfXML > CofrePlan.XmlStorage)
                        {
                            ExceedLimitsCompany(comp.CompanyID, comp.SocialName, false);
                            return;
                        }
                    }

                    var NFEPlanId = LastPlanHired.FirstOrDefault()?.NfePlanID;
                    NfePlan NFEPlan = null;
                    if (NFEPlanId != null)
                    {
                        NFEPlan = context.NfePlans.FirstOrDefault(
                                       i => i.NfePlanID == NFEPlanId);
                    }

                    // With XmlQuantity 500, 501 downloads marks the company, while 500 downloads
                    // does not.
                    if (NFEPlan != null && NFEPlan.XmlQuantity < UsageByMonth.NumOfXMLDownloaded)
                    {
                        ExceedLimitsCompany(comp.CompanyID, comp.SocialName, false);
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }

            ExceedLimitsCompany(comp.CompanyID, comp.SocialName, true);
        }

        /// <summary>
        /// When notExceed is false, the update writes ExceedLimits = 1; when it is true, it writes
        /// 0. Errors are swallowed, so callers never see a failed update.
        /// </summary>
        private void ExceedLimitsCompany(int companyId, string companyName, bool notExceed = false)
        {
            try
            {
                var connString = new SqlConnectionStringBuilder(context.Database.Connection.ConnectionString);
                // Doubling ] keeps the catalog name valid inside the [..] identifier.
                var dataBase = connString.InitialCatalog.Replace("]", "]]");

                var command = string.Empty;
                if (!notExceed)
                    command = string.Format("UPDATE [{0}].[dbo].[Companies] SET [ExceedLimits] = 1 WHERE [CompanyID] = @companyId", dataBase);
                else
                    command = string.Format("UPDATE [{0}].[dbo].[Companies] SET [ExceedLimits] = 0 WHERE [CompanyID] = @companyId", dataBase);

                // The company id is passed as a parameter; only the database name is formatted
                // into the text.
                context.Database.ExecuteSqlCommand(command, new SqlParameter("@companyId", companyId));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first administrator becomes the main address, and the rest are joined with ';' into
        /// adminEmailsCC. A null list yields two empty strings.
        /// </summary>
        private string GettingAdministratorEmailsToSend(int companyId, out string adminEmailsCC)
        {
            adminEmailsCC = string.Empty;
            var adminEmailsToSend = string.Empty;

            var customersAdminInCompany = IoC.Resolve<ICompanyService>().GetListOfAdministrationCustomersInCompany(companyId);

            if (customersAdminInCompany == null)
            {
                return adminEmailsToSend;
            }

            var count = customersAdminInCompany.Count;
            for (var i = 0; i < count; i++)
            {
                var item = customersAdminInCompany[i];

                if (i == 0)
                {
                    adminEmailsToSend = item.Email;
                    continue;
                }

                adminEmailsCC += item.Email + ";";
            }

            if (adminEmailsCC.Length > 2)
            {
                adminEmailsCC = adminEmailsCC.Remove(adminEmailsCC.Length - 1);
            }

            return adminEmailsToSend;
        }
    }
}
