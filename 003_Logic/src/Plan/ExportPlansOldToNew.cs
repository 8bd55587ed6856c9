/*
 * Copies each company's single contracted plan into separate per-module plan rows, then points the
 * company's contract-plan record at them. For every company whose ID is in the inclusive range, a
 * Cofre plan comes from the plan, an Nfe plan from the download plan and a Folha plan from the
 * company's EldeRen flag. The new plans are saved first, and their IDs are then written into the
 * company's CompanyContractPlan, which is created if missing. Progress and errors go to the
 * console.
 */
using System;
using System.Linq;
using Logic.Data;

namespace Logic.Plan
{
    public class ExportPlansOldToNew
    {
        /// <summary>
        /// One context is kept for the whole run, so every company's changes go through the same
        /// tracked set of entities.
        /// </summary>
        private readonly CofreEntities Context;

        public ExportPlansOldToNew()
        {
            Context = new CofreEntities();
        }

        public void ExportPlans(int fromCompanyId, int toCompanyId)
        {
            // Both bounds are inclusive; companies are loaded up front and handled one at a time.
            var companies = Context.Companies.Where(i => i.CompanyID >= fromCompanyId && i.CompanyID <= toCompanyId).ToList();
            for (var i = 0; i < companies.Count; i++)
            {
                // Declared outside the try so the catch can report it; it stays 0 if the failure
                // comes before the company is read.
                var companyId = 0;
                try
                {
                    var company = companies[i];
                    companyId = company.CompanyID;
                    // Only the first contracted plan is migrated; companies without one are
                    // skipped.
                    var contractedPlan = company.ContractedPlans.FirstOrDefault();
                    if (contractedPlan == null)
                        continue;

                    CofrePlan cofrePlan = null;
                    NfePlan nfePlan = null;
                    FolhaPlan folhaPlan = null;
                    if (contractedPlan.Plan != null)
                    {
                        var plan = contractedPlan.Plan;
                        cofrePlan = new CofrePlan
                        {
                            Active = true,
                            ContractedDate = contractedPlan.ContractedDate,
                            FileStorageMB = plan.FileStorageMB,
                            LastReadjust = new DateTime(2010, 01, 01),
                            LimitDate = null,
                            RefreshDate = DateTime.Now,
                            UserLimit = plan.UserLimit,
                            Value = plan.Value,
                            XmlStorage = plan.XmlStorage
                        };

                        Context.CofrePlans.Add(cofrePlan);
                    }

                    if (contractedPlan.DownloadPlan != null)
                    {
                        var downloadPlan = contractedPlan.DownloadPlan;
                        nfePlan = new NfePlan
                        {
                            Active = company.DownloadXmlActive,
                            CertificateNumber = downloadPlan.CertificateNumber,
                            ContractedDate = contractedPlan.ContractedDate,
                            LastReadjust = new DateTime(2010, 01, 01),
                            LimitDate = null,
                            RefreshDate = DateTime.Now,
                            Value = downloadPlan.Value,
                            XmlQuantity = downloadPlan.XmlQuantity
                        };

                        Context.NfePlans.Add(nfePlan);
                    }

                    if (company.EldeRenActive)
                    {
                        // Built only when the company flag is on, with a fixed value rather than
                        // one read from any plan.
                        folhaPlan = new FolhaPlan
                        {
                            Active = company.EldeRenActive,
                            Value = 150.00m,
                            ContractedDate = contractedPlan.ContractedDate,
                            LastReadjust = new DateTime(2010, 01, 01),
                            LimitDate = null,
                            EldeRenERPName = company.EldeRenERPName,
                            RefreshDate = DateTime.Now
                        };

                        Context.FolhaPlans.Add(folhaPlan);
                    }

                    // When no plan was built, nothing is saved and the contract record is left
                    // alone.
                    if (!(cofrePlan == null && nfePlan == null && folhaPlan == null))
                        Context.SaveChanges();
                    else
                        continue;

                    Console.WriteLine($"{company.CompanyID} - {company.FantasyName}: Plans Created");

                    //CompanyContractPlan
                    var companyContractPlan = company.CompanyContractPlans.FirstOrDefault();
                    var contractPlanFound = true;
                    if (companyContractPlan == null)
                    {
                        companyContractPlan = new CompanyContractPlan();
                        contractPlanFound = false;
                    }

                    // Plans saved just above supply the IDs here; a module that was not built sets
                    // its ID to null, even on an existing record.
                    companyContractPlan.CofrePlanID = cofrePlan?.CofrePlanID;
                    companyContractPlan.CompanyID = company.CompanyID;
                    companyContractPlan.FolhaPlanID = folhaPlan?.FolhaPlanID;
                    companyContractPlan.GeneralLimitDate = company.LimitDownloadDate;
                    companyContractPlan.NfePlanID = nfePlan?.NfePlanID;

                    companyContractPlan.GeneralObs = contractedPlan.DownloadPlan?.Obs;

                    if (!contractPlanFound)
                        Context.CompanyContractPlans.Add(companyContractPlan);

                    Context.SaveChanges();

                    Console.WriteLine($"{company.CompanyID} - {company.FantasyName}: " +
                                      $"CompanyContractPlans Created/Updated. ContractID: {companyContractPlan.ContractedID}");
                }
                catch (Exception e)
                {
                    // Logs and rethrows, so one failing company stops the whole run while earlier
                    // companies stay saved.
                    Console.WriteLine($"CompanyId: {companyId}, Error Message: {e.Message}, Inner Message: {e.InnerException?.StackTrace}");
                    throw;
                }
            }
        }
    }
}
