/*
 * Builds the six-month forecast series for one branch. It loads the console-billed companies once,
 * together with their contract plans, the payment rules and their undeleted saved cheques. For
 * each month it then sums plan fees and the cheques due, counting only cleared cheques as
 * received. Every list gets one entry per month, oldest first. The last pass also fills the
 * day-by-day lists and the headline totals, so both describe the same month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;
using Logic.Payment;

namespace Logic.Report
{
    public partial class ResumeReport
    {
        /// <summary>
        /// The forecast of a month still to come, for one branch: for each month of the six-month series, the
        /// monthly fees of the branch's active companies billed on the console (their active plans, limit date not
        /// passed) plus the cheques and deposits due in it; nothing is received yet except cheques already cleared.
        /// Day by day, the fees fall on each company's pay day.
        /// </summary>
        private ResumeReportObj GenerateLabelsForGraphsPrevision(EnumBranch branch, DateTime month)
        {
            var qtdMonths = 6;
            CofreEntities dbcofre = CompanyService.GetCofreEntities();
            var companies = dbcofre.Companies.Where(c => c.BranchID == (int)branch && c.Active && !c.Cancelled && c.BillingManagedOnConsole).ToList();
            var companyIds = companies.Select(c => c.CompanyID).ToList();
            // Every contract row of those companies counts, so a company with two rows has the
            // plans of both added.
            var contracts = dbcofre.CompanyContractPlans.Where(p => companyIds.Contains(p.CompanyID)).ToList();
            var rules = dbcofre.PaymentRules.ToList();
            var checks = dbcofre.PaymentBankCheckSaveds.Where(b => companyIds.Contains(b.CompanyID) && !b.Deleted).ToList();

            // (company, value, active, limit date) of every contracted plan.
            var plans = new List<Tuple<int, decimal, bool, DateTime?>>();
            foreach (var p in contracts)
            {
                // Each contract can name one plan of each of the five kinds; an id that matches no
                // row adds nothing, and each kind costs one query per contract.
                plans.AddRange(dbcofre.CofrePlans.Where(i => i.CofrePlanID == p.CofrePlanID).ToList().Select(i => Tuple.Create(p.CompanyID, i.Value, i.Active, i.LimitDate)));
                plans.AddRange(dbcofre.NfePlans.Where(i => i.NfePlanID == p.NfePlanID).ToList().Select(i => Tuple.Create(p.CompanyID, i.Value, i.Active, i.LimitDate)));
                plans.AddRange(dbcofre.FolhaPlans.Where(i => i.FolhaPlanID == p.FolhaPlanID).ToList().Select(i => Tuple.Create(p.CompanyID, i.Value, i.Active, i.LimitDate)));
                plans.AddRange(dbcofre.EmissorPlans.Where(i => i.EmissorPlanID == p.EmissorPlanID).ToList().Select(i => Tuple.Create(p.CompanyID, i.Value, i.Active, i.LimitDate)));
                plans.AddRange(dbcofre.SpedPlans.Where(i => i.SpedPlanID == p.SpedPlanID).ToList().Select(i => Tuple.Create(p.CompanyID, i.Value, i.Active, i.LimitDate)));
            }
            // A month's fees are the active plans whose limit date is absent or not before the
            // month's start, so a plan whose limit date falls inside the month still counts for
            // it; when a plan began plays no part.
            Func<DateTime, List<Tuple<int, decimal, bool, DateTime?>>> feesIn = start => plans.Where(p => p.Item3 && (p.Item4 == null || p.Item4 >= start)).ToList();

            var resume = new ResumeReportObj
            {
                ListMonth = new List<string>(), ListTotal = new List<double>(), ListReceived = new List<double>(), ListBillsMonthly = new List<double>(),
                ListReceiveMonthly = new List<double>(), ListBillsSetup = new List<double>(), ListReceiveSetup = new List<double>(),
                ListNotReceived = new List<double>(), ListPercentageLateCustomers = new List<double>()
            };
            // The month is not moved to its first day: with month on the 15th, every window runs
            // from the 15th to the 15th of the next month.
            DateTime dtStart = month.AddMonths(-(qtdMonths - 1));
            for (int i = 0; i < qtdMonths; i++, dtStart = dtStart.AddMonths(1))
            {
                var end = dtStart.AddMonths(1);
                // Cheques fall in a month by PayDate, half open: one due exactly on end belongs to
                // the next month.
                var monthChecks = checks.Where(b => b.PayDate >= dtStart && b.PayDate < end).ToList();
                double fees = (double)feesIn(dtStart).Sum(p => p.Item2);
                double checksMonthly = (double)monthChecks.Where(b => b.RefMonthlyFee).Sum(b => b.Value);
                double checksSetup = (double)monthChecks.Where(b => !b.RefMonthlyFee).Sum(b => b.Value);
                double cleared = (double)monthChecks.Where(b => b.PaidDate != null).Sum(b => b.Value);
                // Fees are never received, so NotReceived is fees plus every uncleared cheque:
                // fees 1000, monthly cheques 200 (50 cleared) and setup cheques 300 give total
                // 1500, received 50, not received 1450.
                double total = fees + checksMonthly + checksSetup;

                resume.ListMonth.Add(string.Format("{0:MM/yyyy}", dtStart));
                resume.ListTotal.Add(total);
                resume.ListReceived.Add(cleared);
                resume.ListBillsMonthly.Add(fees + checksMonthly);
                resume.ListReceiveMonthly.Add((double)monthChecks.Where(b => b.RefMonthlyFee && b.PaidDate != null).Sum(b => b.Value));
                resume.ListBillsSetup.Add(checksSetup);
                resume.ListReceiveSetup.Add((double)monthChecks.Where(b => !b.RefMonthlyFee && b.PaidDate != null).Sum(b => b.Value));
                resume.ListNotReceived.Add(total - cleared);
                // The forecast has no late customers, so the percentage is always zero.
                resume.ListPercentageLateCustomers.Add(0);

                if (i + 1 == qtdMonths)
                {
                    var days = Enumerable.Range(1, DateTime.DaysInMonth(dtStart.Year, dtStart.Month)).ToList();
                    // A company's fees land on the PayDay of its payment rule, or day 1 when it
                    // has none, held within the month: PayDay 31 in a 30-day month falls on day
                    // 30, and PayDay 0 on day 1. companies.First always finds the company, since
                    // every plan's id came from that list.
                    var feesByDay = days.Select(d => (double)feesIn(dtStart).Where(p => Math.Min(Math.Max(rules.FirstOrDefault(r => r.PaymentRulesID == companies.First(c => c.CompanyID == p.Item1).PaymentRulesId)?.PayDay ?? 1, 1), days.Count) == d).Sum(p => p.Item2)).ToList();
                    // Only uncleared cheques are still due on their day; cleared ones go to
                    // clearedByDay, so each cheque is counted on exactly one side.
                    var checksByDay = days.Select(d => (double)monthChecks.Where(b => b.PayDate.Day == d && b.PaidDate == null).Sum(b => b.Value)).ToList();
                    var clearedByDay = days.Select(d => (double)monthChecks.Where(b => b.PayDate.Day == d && b.PaidDate != null).Sum(b => b.Value)).ToList();

                    resume.ListDaysInMonth = days;
                    resume.ListBillsPaidDayByDay = clearedByDay;
                    resume.ListBillsNotPaidDayByDay = days.Select((d, j) => feesByDay[j] + checksByDay[j]).ToList();
                    // Boleto and credit receipts are not forecast, so the paid side is zeros for
                    // each day of the month.
                    resume.ListBillsPaidDayByDayBoletoAndCredit = days.Select(d => 0d).ToList();
                    resume.ListBillsNotPaidDayByDayBoletoAndCredit = feesByDay;
                    resume.ListBillsPaidDayByDayCheck = clearedByDay;
                    resume.ListBillsNotPaidDayByDayCheck = checksByDay;
                    resume.Total = total;
                    resume.Received = cleared;
                    resume.NotReceived = total - cleared;
                    resume.BillsMonthly = fees + checksMonthly;
                    // Last() is the entry just added on this pass, the same month as the other
                    // totals.
                    resume.ReceiveMonthly = resume.ListReceiveMonthly.Last();
                    resume.NotReceivedMonthly = resume.BillsMonthly - resume.ReceiveMonthly;
                    resume.BillsSetup = checksSetup;
                    resume.ReceiveSetup = resume.ListReceiveSetup.Last();
                    resume.NotReceivedSetup = checksSetup - resume.ReceiveSetup;
                    resume.TotalClearedCheck = cleared;
                }
            }
            return resume;
        }
    }
}
