/*
 * Builds two reports from the MongoDB mirror of the billing provider's data, one branch at a time,
 * skipping the branches that BranchHelper.IsSpVindiBranch marks. ListBillsReport joins each
 * mirrored bill with its company and tags it with a payment type, then filters and sorts the rows,
 * sums their amounts and flattens them into anonymous rows. The conciliation report sets each
 * active, console-billed company beside its mirrored customer, its subscription and its last
 * monthly bill, with ActivePlansValue giving the local monthly value. Both read local tables
 * through _context and the mirror through the factory resolved from IoC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Amazon;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Payment;
using Logic.Users;
using Payment.API.Vindi.Data.Bills;
using Payment.API.Vindi.Data.Customers;
using Payment.API.Vindi.Data.Subscriptions;

namespace Logic.Vindi {
    public partial class VindiService : IVindiService {

        /// <summary>
        /// Bills of the MongoDB mirror (every branch but the SP ones, or the branch given) joined with their
        /// companies, filtered by company state, payment status, payment type (the company's: bank deposit rule,
        /// else its current payment profile), due and paid windows, days late and monthly fee; totalValue sums them.
        /// </summary>
        public IEnumerable<object> ListBillsReport(EnumCompanyFilter companyFilter, EnumBranch? branch, EnumPaymentStatus paymentStatus, EnumPaymentType? paymentType,
            DateTime? dtDueAtFrom, DateTime? dtDueAtTo, DateTime? dtPaidAtFrom, DateTime? dtPaidAtTo, int lateDays, bool? refMonthlyFee, out double totalValue)
        {
            var today = DateTime.Now.Date;
            // Only companies linked to a provider customer and a branch are loaded, and the state
            // filter runs in memory after ToList. Cancelled wins over Active, so a cancelled
            // company shows only under CompaniesCancelled or CompaniesAll.
            var companies = _context.Companies.Where(i => i.VindiCompanyID != null && i.BranchID != null).ToList()
                .Where(i => companyFilter == EnumCompanyFilter.CompaniesAll
                    || (companyFilter == EnumCompanyFilter.CompaniesActive && i.Active && !i.Cancelled)
                    || (companyFilter == EnumCompanyFilter.CompaniesSuspended && !i.Active && !i.Cancelled)
                    || (companyFilter == EnumCompanyFilter.CompaniesCancelled && i.Cancelled)).ToList();
            // All payment rules are loaded once, so the rule lookup for each bill below stays in
            // memory.
            var rules = _context.PaymentRules.ToList();

            var rows = new List<Tuple<Company, BillsResource, EnumPaymentType>>();
            foreach (var b in BranchHelper.ListOfBranchs().Where(i => !BranchHelper.IsSpVindiBranch(i) && (branch == null || i == branch)))
            {
                // A bill is matched only against companies of its own branch, so the same customer
                // ID in two branches cannot cross.
                var branchCompanies = companies.Where(i => i.BranchID == (int)b).ToList();
                foreach (var bill in IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral.AllFromVindi<BillsResource>((int)b))
                {
                    var company = branchCompanies.FirstOrDefault(i => i.VindiCompanyID == bill.Customer?.Id);
                    // Bills without a customer, or whose customer matches no loaded company (wrong
                    // state or another branch), are dropped.
                    if (company == null)
                        continue;
                    var rule = rules.FirstOrDefault(i => i.PaymentRulesID == company.PaymentRulesId);
                    // A bank-deposit rule overrides the profile; otherwise the profile ID is cast
                    // straight to the enum, and a company with no profile gets (EnumPaymentType)0.
                    var type = rule?.IsBankDeposit == true ? EnumPaymentType.BankDeposit : (EnumPaymentType)(company.VindiCurrentPaymentProfileID ?? 0);
                    rows.Add(Tuple.Create(company, bill, type));
                }
            }

            var result = rows.Where(r =>
            {
                var bill = r.Item2;
                // Status is compared with these exact strings, and any status other than paid or
                // canceled counts as pending.
                bool paid = bill.Status == "paid", canceled = bill.Status == "canceled", pending = !paid && !canceled;
                var due = bill.DueAtDate?.Date;
                var paidAt = bill.PaidAtDate?.Date;
                // Comparisons on these nullable dates are false when either side is null. So a
                // pending bill without a due date passes Pendent but never Late, and a paid bill
                // missing a date fails PaidBeforDueAt and PaidWithLate. Statuses not listed here
                // let every bill through this switch.
                switch (paymentStatus)
                {
                    // AllLessCanceled keeps canceled bills flagged CanceledBecauseBankFee, while
                    // the next case drops every canceled bill.
                    case EnumPaymentStatus.AllLessCanceled: if (canceled && !bill.CanceledBecauseBankFee) return false; break;
                    case EnumPaymentStatus.AllLessCanceledAndCancBankFee: if (canceled) return false; break;
                    case EnumPaymentStatus.Paid: if (!paid) return false; break;
                    case EnumPaymentStatus.PaidBeforDueAt: if (!paid || !(paidAt < due)) return false; break;
                    case EnumPaymentStatus.PaidInDay: if (!paid || paidAt != due) return false; break;
                    case EnumPaymentStatus.PaidWithLate: if (!paid || !(paidAt > due)) return false; break;
                    case EnumPaymentStatus.Pendent: if (!pending || due < today) return false; break;
                    case EnumPaymentStatus.Late: if (!pending || !(due < today)) return false; break;
                    case EnumPaymentStatus.PendentPlusLate: if (!pending) return false; break;
                    case EnumPaymentStatus.CanceledAll: if (!canceled) return false; break;
                    case EnumPaymentStatus.CanceledBankFee: if (!canceled || !bill.CanceledBecauseBankFee) return false; break;
                    case EnumPaymentStatus.CanceledNormal: if (!canceled || bill.CanceledBecauseBankFee) return false; break;
                }
                return (paymentType == null || r.Item3 == paymentType)
                    && (dtDueAtFrom == null || due >= dtDueAtFrom) && (dtDueAtTo == null || due <= dtDueAtTo)
                    && (dtPaidAtFrom == null || paidAt >= dtPaidAtFrom) && (dtPaidAtTo == null || paidAt <= dtPaidAtTo)
                    && (lateDays <= 0 || (pending && due <= today.AddDays(-lateDays)))
                    && (refMonthlyFee == null || bill.IsMensal == refMonthlyFee);
            }).OrderBy(r => r.Item2.DueAtDate).ToList();

            // The total covers exactly the filtered rows that are returned.
            totalValue = result.Sum(r => r.Item2.Amount);
            return result.Select(r => new
            {
                Codigo = r.Item1.CompanyID,
                Empresa = r.Item1.SocialName,
                CNPJ = r.Item1.CNPJorCPF,
                Filial = BranchHelper.BranchName(r.Item1.BranchID),
                Fatura = r.Item2.Id,
                Valor = r.Item2.Amount,
                Status = r.Item2.Status,
                Vencimento = r.Item2.DueAtDate,
                Pagamento = r.Item2.PaidAtDate,
                FormaPagamento = r.Item3.ToString(),
                Mensalidade = r.Item2.IsMensal,
                Link = r.Item2.Url
            }).ToList();
        }

        /// <summary>
        /// One sheet per branch (key: sheet name, description) comparing each active company billed on the console
        /// with its Vindi customer and subscription of the mirror: name, monthly value (the active plans against the
        /// last monthly bill), bill day, subscription start and next bill.
        /// </summary>
        public Dictionary<string[], List<object>> ConciliationIxvetecVindiReport()
        {
            // Keys are string arrays, which compare by reference, so entries are reached by
            // enumerating the dictionary rather than by lookup. Each key holds the sheet name,
            // then its description.
            var report = new Dictionary<string[], List<object>>();
            foreach (var b in BranchHelper.ListOfBranchs().Where(i => !BranchHelper.IsSpVindiBranch(i)))
            {
                // Each branch reads its own customers, open subscriptions and open monthly bills
                // from the mirror once, before looping over its companies.
                var mongo = IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral;
                var customers = mongo.AllFromVindi<ClientResource>((int)b).ToList();
                var subscriptions = mongo.AllFromVindi<SubscriptionsResource>((int)b).Where(i => i.Status != "canceled").ToList();
                var bills = mongo.AllFromVindi<BillsResource>((int)b).Where(i => i.IsMensal && i.Status != "canceled").ToList();

                var rows = new List<object>();
                // Every matching company gets a row even when the mirror has no customer,
                // subscription or bill for it; those columns are then null or zero.
                foreach (var company in _context.Companies.Where(i => i.Active && !i.Cancelled && i.BillingManagedOnConsole && i.BranchID == (int)b).ToList())
                {
                    var rule = company.PaymentRulesId == null ? null : GetPaymentById(company.PaymentRulesId.Value);
                    var customer = customers.FirstOrDefault(i => i.Id == company.VindiCompanyID);
                    // Only the first non-canceled subscription of the customer is compared.
                    var subscription = subscriptions.FirstOrDefault(i => i.Customer?.Id == company.VindiCompanyID);
                    // The newest due date among the customer's open monthly bills picks the bill
                    // whose amount is set against the local plans.
                    var lastBill = bills.Where(i => i.Customer?.Id == company.VindiCompanyID).OrderByDescending(i => i.DueAtDate).FirstOrDefault();
                    rows.Add(new
                    {
                        Codigo = company.CompanyID,
                        CNPJ = company.CNPJorCPF,
                        Nome_Ixvetec = company.SocialName,
                        Nome_Vindi = customer?.Name,
                        Valor_Ixvetec = ActivePlansValue(company.CompanyID),
                        Valor_Vindi = Convert.ToDecimal(lastBill?.Amount ?? 0),
                        Dia_Geracao_Fatura = rule?.DayOfBillCreation.ToString(),
                        Dia_Geracao_Fatura_Vindi = subscription?.BillingTriggerDay?.ToString(),
                        Assinatura_Inicia_Em = subscription?.StartAt,
                        Assinatura_Proxima_Fatura = subscription?.NextBillingAt
                    });
                }
                report.Add(new[] { BranchHelper.GetBranchName(b), "Conciliação Ixvetec x Vindi - " + BranchHelper.GetBranchName(b) }, rows);
            }
            return report;
        }

        /// <summary>
        /// The monthly value of the company's active plans whose limit date has not passed.
        /// </summary>
        private decimal ActivePlansValue(int companyId)
        {
            // Only the company's first contract row is read, and with none the value is 0.
            var contracted = _context.CompanyContractPlans.FirstOrDefault(i => i.CompanyID == companyId);
            if (contracted == null)
                return 0;

            var today = DateTime.Now.Date;
            var plans = new List<Tuple<bool, DateTime?, decimal>>();
            // Each plan table is queried only when the contract points to it. The rows are then
            // materialized, so the tuples (active, limit date, value) are built in memory.
            if (contracted.CofrePlanID != null) plans.AddRange(_context.CofrePlans.Where(i => i.CofrePlanID == contracted.CofrePlanID).ToList().Select(i => Tuple.Create(i.Active, i.LimitDate, i.Value)));
            if (contracted.NfePlanID != null) plans.AddRange(_context.NfePlans.Where(i => i.NfePlanID == contracted.NfePlanID).ToList().Select(i => Tuple.Create(i.Active, i.LimitDate, i.Value)));
            if (contracted.FolhaPlanID != null) plans.AddRange(_context.FolhaPlans.Where(i => i.FolhaPlanID == contracted.FolhaPlanID).ToList().Select(i => Tuple.Create(i.Active, i.LimitDate, i.Value)));
            if (contracted.EmissorPlanID != null) plans.AddRange(_context.EmissorPlans.Where(i => i.EmissorPlanID == contracted.EmissorPlanID).ToList().Select(i => Tuple.Create(i.Active, i.LimitDate, i.Value)));
            if (contracted.SpedPlanID != null) plans.AddRange(_context.SpedPlans.Where(i => i.SpedPlanID == contracted.SpedPlanID).ToList().Select(i => Tuple.Create(i.Active, i.LimitDate, i.Value)));
            // Example: an active plan of 100 with no limit date and an active plan of 50 whose
            // limit date was yesterday give 100; a plan limited to today still counts.
            return plans.Where(i => i.Item1 && (i.Item2 == null || i.Item2 >= today)).Sum(i => i.Item3);
        }
    }
}
