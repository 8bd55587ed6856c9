/*
 * Builds a monthly commission report for the salesmen under one supervisor. A setting keyed by the
 * supervisor id lists the salesman ids. For each salesman, the month's fully approved contract
 * emissions become CommissionCompanyDetail rows, each with a subscription total and up to eight of
 * the earliest non-monthly bills. Only salesmen with at least one such contract are kept. Services
 * come from the IoC container on each property access, and no state is kept between calls.
 */
namespace Logic.Report
{
    using Amazon;
    using CompanyContractEmission;
    using Data;
    using global::Payment.API.Vindi.Data.Bills;
    using Infrastructure;
    using MongoDBHelper;
    using Plan;
    using Setting;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Users;

    public class CommissionReport
    {
        /// <summary>
        /// Each access resolves the service again from the container; nothing is cached in the
        /// instance.
        /// </summary>
        private ICompanyService CompanyService => IoC.Resolve<ICompanyService>();
        private ICustomerService CustomerService => IoC.Resolve<ICustomerService>();
        private ISettingService SettingService => IoC.Resolve<ISettingService>();
        private IMongoDBV2 MongoDbGeneral => IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral;

        /// <summary>
        /// Returns an empty list when no salesman has a qualifying contract in the month; the
        /// supervisor name is read once and shared by every row.
        /// </summary>
        public List<CommissionReportObj> CommissionReportForAllSalesMan(int supervisorId, DateTime month)
        {
            var cofre = CompanyService.GetCofreEntities();
            var result = new List<CommissionReportObj>();
            var supervisorName = CustomerService.GetCustomerByID(supervisorId).Name;
            foreach (var item in ListSalesMan(supervisorId))
            {
                var commission = new CommissionReportObj();
                commission.SalesManId = item.CustomerID;
                commission.SalesManName = item.Name;
                commission.SupervisorName = supervisorName;
                commission.ListCommissionCompanyDetails = ListCommissionDetailForSalesMan(item.CustomerID, month);
                // Salesmen with no qualifying contract in the month are left out of the report.
                if (commission.ListCommissionCompanyDetails.Count > 0)
                {
                    result.Add(commission);
                }
            }
            return result;
        }
        private List<Customer> ListSalesMan(int supervisorId)
        {
            var result = new List<Customer>();
            // The setting holds a comma-separated list of customer ids; for example "12,15" yields
            // two salesmen, looked up in that order.
            var people = SettingService.GetSettingValue("Contract.SalesMan.Persons." + supervisorId);
            var listPeople = people.Split(',');
            foreach (var personId in listPeople)
            {
                // A non-numeric or empty entry, such as one left by a trailing comma, makes
                // Convert.ToInt32 throw FormatException, which stops the whole report.
                var id = Convert.ToInt32(personId);
                result.Add(CustomerService.GetCustomerByID(id));
            }

            return result;
        }
        private List<CommissionCompanyDetail> ListCommissionDetailForSalesMan(int salesManId, DateTime month)
        {
            // The range covers the whole calendar month of the given date: any day in March gives
            // March 1 00:00:00 through March 31 23:59:59.
            var firstDay = new DateTime(month.Year, month.Month, 1);
            var lastDay = firstDay.AddMonths(1).AddSeconds(-1);
            // Keeps only contracts that are not canceled, not for test companies, registered, and
            // approved by customer, financial and sales, ordered by register date so rows follow
            // contract order.
            var list = Infrastructure.IoC.Resolve<Logic.CompanyContractEmission.ICompanyContractEmissionService>().GetCompanyContractEmissionByIdSales(salesManId, firstDay, lastDay, true)
                .Where(i => !i.Canceled && !i.CompanyTest && i.ContractApprovedByCustomer && i.CompanyRegister && i.ContractApprovedByFinancial && i.ContractApprovedBySales)
                .OrderBy(i => i.RegisterDate);
            var result = new List<CommissionCompanyDetail>();
            foreach (var item in list)
            {
                // The company, plans and payment rule are stored as a byte array and rebuilt here
                // for each contract.
                var contractInfo = CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(item.CompanyContractEmissionObj);
                var listItem = new CommissionCompanyDetail();
                listItem.CompanyCnpj = contractInfo.Company.CnpjorCpfPrimaryOrSecundary();
                listItem.CompanyName = contractInfo.Company.SocialName;
                listItem.ContractNfeValue = item.ValueImplant;
                listItem.ContractFolhaValue = item.ValueImplantFolha;
                listItem.SubscriptionValue = SumAllModules(contractInfo.CofrePlan, contractInfo.NfePlan, contractInfo.FolhaPlan, contractInfo.EmissorPlan, contractInfo.SpedPlan);
                // Without a register date, DateContracted stays at DateTime's default value.
                if (item.RegisterDate.HasValue)
                {
                    listItem.DateContracted = item.RegisterDate.Value;
                }

                listItem.FirstMonthSubscription = contractInfo.PaymentRule.FirstBillingMonth;
                listItem.NameActivedModules = contractInfo.NameActiveModules();
                listItem.PayDay = contractInfo.PaymentRule.PayDay;
                listItem.PaymentConditions = item.PaymentConditions;
                listItem.KnowIxvetecBy = item.KnowIxvetecBy;
                // Bills are looked up by the emission row's CNPJ, not by the CNPJ taken from the
                // stored contract above.
                listItem.ListBillsDetails = ListBillsResource(item.CompanyCnpj);
                result.Add(listItem);
            }
            return result;
        }

        /// <summary>
        /// Adds the value of each plan that is active and has either no limit date or a limit date
        /// on or after today; null plans add nothing. The check uses the current date, so the total
        /// depends on when the report runs, not on the month requested. Example: an active Nfe plan
        /// worth 50 that expired yesterday is skipped, while an active Folha plan worth 30 with no
        /// limit adds 30.
        /// </summary>
        private decimal SumAllModules(CofrePlan cofre, NfePlan nfe, FolhaPlan folha, EmissorPlan emissor, SpedPlan sped)
        {
            var result = default(decimal);
            if (cofre?.Active == true && (cofre?.LimitDate >= DateTime.Now.Date || cofre?.LimitDate == null))
            {
                result += cofre.Value;
            }
            if (nfe?.Active == true && (nfe?.LimitDate >= DateTime.Now.Date || nfe?.LimitDate == null))
            {
                result += nfe.Value;
            }
            if (folha?.Active == true && (folha?.LimitDate >= DateTime.Now.Date || folha?.LimitDate == null))
            {
                result += folha.Value;
            }
            if (emissor?.Active == true && (emissor?.LimitDate >= DateTime.Now.Date || emissor?.LimitDate == null))
            {
                result += emissor.Value;
            }
            if (sped?.Active == true && (sped?.LimitDate >= DateTime.Now.Date || sped?.LimitDate == null))
            {
                result += sped.Value;
            }
            return result;
        }

        /// <summary>
        /// Collects up to four of the earliest online bills and then up to four of the earliest
        /// cheque or deposit records, giving at most eight entries. An unknown CNPJ yields an empty
        /// list.
        /// </summary>
        private List<BillsDetails> ListBillsResource(string companyCnpj)
        {
            try
            {
                var result = new List<BillsDetails>();
                CofreEntities cofre = CompanyService.GetCofreEntities();
                var company = this.CompanyService.GetCompanyByCNPJorCPF(companyCnpj);
                // Online billing is only read when the company has a billing customer id. A null
                // company skips this block and the cheque query below.
                if (company?.VindiCompanyID != default)
                {
                    // Online bills count unless they were canceled for a reason other than a bank
                    // fee; monthly bills and bills of other billing customers are excluded.
                    foreach (var item in MongoDbGeneral.AllFromVindi<BillsResource>(company.BranchID.Value)
                        .Where(b => (b.Status != "canceled" || b.CanceledBecauseBankFee) && (b.Customer.Id == company.VindiCompanyID) && b.IsMensal == false)
                        .OrderBy(i => i.DueAtDate).Take(4)
                        .ToList())
                    {
                        var mappedItem = new BillsDetails();
                        mappedItem.Description = item.Metadata.DescNfse;
                        mappedItem.DueAtDate = item.DueAtDate.Value;
                        mappedItem.Paid = item.PaidAtDate.HasValue;
                        mappedItem.PaymentMethod = item.Charges.FirstOrDefault()?.PaymentMethod?.Public_name;
                        mappedItem.Value = Convert.ToDecimal(item.Amount);
                        result.Add(mappedItem);
                    }
                }

                // This check is required because the cheque query below reads company.CompanyID.
                if (company == null)
                {
                    return result;
                }

                // Deleted records and records tied to a monthly fee are skipped; the four earliest
                // by pay date are kept.
                foreach (var item in cofre.PaymentBankCheckSaveds.Where(i => !i.Deleted && i.CompanyID == company.CompanyID && !i.RefMonthlyFee).OrderBy(i => i.PayDate).Take(4))
                {
                    var mappedItem = new BillsDetails();
                    mappedItem.Description = item.Description;
                    mappedItem.DueAtDate = item.PayDate;
                    mappedItem.Paid = item.PaidDate.HasValue;
                    mappedItem.PaymentMethod = item.IsDeposit ? "Depósito" : "Cheque";
                    mappedItem.Value = item.Value;
                    result.Add(mappedItem);
                }
                return result;
            }
            catch (Exception)
            {
                // The CNPJ is written to the console to identify the failing company; throw
                // without an argument keeps the original stack trace.
                Console.WriteLine(companyCnpj);
                throw;
            }
        }
    }
}
