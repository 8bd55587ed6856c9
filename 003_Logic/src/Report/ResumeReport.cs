/*
 * Builds a financial summary report from bills in MongoDB and bank cheques in the relational
 * store. GenerateResumeReport runs one GenerateLabelsForGraphs task per branch and merges their
 * results into the first task's result. Each branch result holds six-month series of charged,
 * received and unpaid totals, split into monthly fees and setup charges. It also holds a
 * day-by-day breakdown and headline totals for the requested month. Months after the current month
 * take a separate forecast path.
 */
using Logic.Amazon;
using Logic.Data;
using Logic.Payment;
using Logic.Users;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDBHelper;
using Payment.API.Vindi.Data.Bills;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Logic.Report
{
    public partial class ResumeReport
    {
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        private ICompanyService CompanyService
        {
            get { return Infrastructure.IoC.Resolve<ICompanyService>(); }
        }

        /// <summary>
        /// Also resolved on each access, so every AllFromVindi call below goes through a fresh
        /// factory lookup.
        /// </summary>
        private IMongoDBV2 MongoDbGeneral
        {
            get { return Infrastructure.IoC.Resolve<IAWSnMongoDBFactory>().MongoDbGeneral; }
        }

        /// <summary>
        /// Gera todos os dados do relatorio
        /// </summary>
        public ResumeReportObj GenerateResumeReport(DateTime dtMonth, EnumBranch? branch, out bool prevision)
        {
            prevision = false;
            var dtAtual = DateTime.Now;
            // Both dates are cut to the first day of their month, so the forecast check compares
            // whole months regardless of the day passed in.
            DateTime month = new DateTime(dtMonth.Year, dtMonth.Month, 1);
            DateTime monthChecktDate = new DateTime(dtAtual.Year, dtAtual.Month, 1);
            if (monthChecktDate < month)
            {
                prevision = true;
            }
            List<Task<ResumeReportObj>> listTaks = new List<Task<ResumeReportObj>>();
            ResumeReportObj totalResume = null;
            foreach (var b in BranchHelper.ListOfBranchs())
            {
                if (branch != null && branch != b)
                {
                    continue;
                }
                // A lambda cannot capture an out parameter, so the flag is copied into a local
                // before Task.Run.
                var prevision2 = prevision;
                listTaks.Add(Task.Run(() => GenerateLabelsForGraphs(b, month, prevision2)));
            }

            // Tasks are awaited in list order; the first result becomes the accumulator and each
            // later branch is merged into it with AddResumeReportObj.
            foreach (var task in listTaks)
            {
                task.Wait();
                if (totalResume == null)
                    totalResume = task.Result;
                else
                    totalResume.AddResumeReportObj(task.Result);
            }
            return totalResume;
        }

        /// <summary>
        /// Produces six monthly entries ending at the requested month, plus detailed figures for
        /// that last month only.
        /// </summary>
        private ResumeReportObj GenerateLabelsForGraphs(EnumBranch branch, DateTime month, bool prevision)
        {
            var qtdMonths = 6;
            if (prevision)
            {
                return GenerateLabelsForGraphsPrevision(branch, month);
            }
            var currentResume = new ResumeReportObj();
            var listMonthsLabels = new List<string>();
            var listTotal = new List<double>();
            var listReceived = new List<double>();
            var listBillsMonthly = new List<double>();
            var listReceiveMonthly = new List<double>();
            var listBillsSetup = new List<double>();
            var listReceiveSetup = new List<double>();
            var listNotReceived = new List<double>();
            var listPercentageLateCustomers = new List<double>();
            // For a requested March, qtdMonths of 6 moves the start back five months, so the
            // series covers October through March.
            DateTime dtStart = month.AddMonths(-(qtdMonths - 1));
            CofreEntities dbcofre = CompanyService.GetCofreEntities();
            // The first window ends one millisecond before the next month begins.
            DateTime currentTo = dtStart.AddMonths(1).AddMilliseconds(-1);
            for (int i = 0; i < qtdMonths; i++)
            {
                listMonthsLabels.Add(string.Format("{0:MM/yyyy}", dtStart));
                DateTime dtFromToCompare = dtStart;
                // bills are charges due in the window that are not canceled, or were canceled with
                // the bank-fee flag. paid are bills with status paid whose payment date falls in
                // the window. notPaid is the due set minus the paid ones. These are deferred LINQ
                // queries, so each total below enumerates them again.
                var bills = MongoDbGeneral.AllFromVindi<BillsResource>((int)branch).Where(b => b.OriginalDueAtDate >= dtFromToCompare && b.OriginalDueAtDate < currentTo && (b.Status != "canceled" || b.CanceledBecauseBankFee));
                var paid = MongoDbGeneral.AllFromVindi<BillsResource>((int)branch).Where(b => b.PaidAtDate >= dtFromToCompare && b.PaidAtDate < currentTo && (b.Status == "paid"));
                var notPaid = bills.Where(b => b.Status != "paid");

                // Limits cheques to the branch through a join on CompanyID with the company table.
                var checkBankTemp = dbcofre.PaymentBankCheckSaveds.Join(dbcofre.Companies.Where(c => c.BranchID == (int)branch), check => check.CompanyID, c => c.CompanyID, (check, c) => check);
                // Cheque windows use ">=" on the start, like the bill queries, so a cheque dated
                // exactly at midnight on the first of the month is included in that month.
                var checkBankReceivedTemp = checkBankTemp.Where(b => b.PayDate >= dtFromToCompare && b.PayDate < currentTo && !b.Deleted);
                var checkBankPaidTemp = checkBankTemp.Where(b => b.PaidDate >= dtFromToCompare && b.PaidDate < currentTo);
                var checkBankNotReceivedTemp = checkBankReceivedTemp.Where(b => b.PaidDate == null);

                // Bill amounts are doubles while cheque values are cast to double before adding,
                // so each total mixes both sources.
                var totalReceive = bills.Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankReceivedTemp.Select(b => b.Value).ToList().Sum(b => b);
                // These materialized lists are reused by the day-by-day loop, so those per-day
                // sums do not query the stores again.
                var listPaidClosed = paid.ToList();
                var listBankPaidTempClosed = checkBankPaidTemp.ToList();
                var totalReceiveGeted = listPaidClosed.Select(b => b.AmountCharge).Sum(b => b) + (double)listBankPaidTempClosed.Select(b => b.Value).Sum(b => b);
                var listNotPaidClosed = notPaid.ToList();
                var listBankNotPaidTempClosed = checkBankNotReceivedTemp.ToList();
                var totalNotReceiveTemp = listNotPaidClosed.Select(b => b.AmountCharge).Sum(b => b) + (double)listBankNotPaidTempClosed.Select(b => b.Value).Sum(b => b);
                // Monthly totals use IsMensal for bills and RefMonthlyFee for cheques; setup
                // totals take the complement of each flag.
                var totalBillsMonthly = bills.Where(b => b.IsMensal).Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankReceivedTemp.Where(b => b.RefMonthlyFee).Select(b => b.Value).ToList().Sum(b => b);
                var totalReceiveMonthly = paid.Where(b => b.IsMensal).Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankPaidTemp.Where(b => b.RefMonthlyFee).Select(b => b.Value).ToList().Sum(b => b);
                var totalNotReceiveMonthly = notPaid.Where(b => b.IsMensal).Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankNotReceivedTemp.Where(b => b.RefMonthlyFee).Select(b => b.Value).ToList().Sum(b => b);

                var totalBillsSetup = bills.Where(b => !b.IsMensal).Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankReceivedTemp.Where(b => !b.RefMonthlyFee).Select(b => b.Value).ToList().Sum(b => b);
                var totalReceiveSetup = paid.Where(b => !b.IsMensal).Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankPaidTemp.Where(b => !b.RefMonthlyFee).Select(b => b.Value).ToList().Sum(b => b);
                var totalNotReceiveSetup = notPaid.Where(b => !b.IsMensal).Select(b => b.AmountCharge).ToList().Sum(b => b) + (double)checkBankNotReceivedTemp.Where(b => !b.RefMonthlyFee).Select(b => b.Value).ToList().Sum(b => b);

                double percentageNotReceived = 0;
                // The guard avoids dividing by zero and leaves 0 when nothing is unpaid; for
                // example 250 unpaid of 1000 due gives 25.
                if (totalReceive != 0 && totalNotReceiveTemp != 0)
                {
                    percentageNotReceived = (totalNotReceiveTemp * 100) / totalReceive;
                }

                listTotal.Add(totalReceive);
                listReceived.Add(totalReceiveGeted);
                listBillsMonthly.Add(totalBillsMonthly);
                listReceiveMonthly.Add(totalReceiveMonthly);
                listBillsSetup.Add(totalBillsSetup);
                listReceiveSetup.Add(totalReceiveSetup);
                listNotReceived.Add(totalNotReceiveTemp);
                listPercentageLateCustomers.Add(percentageNotReceived);

                // The detailed breakdown runs only on the final iteration, when dtStart is the
                // requested month.
                if (i + 1 == qtdMonths)
                {
                    var listDaysInMonthTemp = new List<int>();
                    var listBillsPaidDayByDayTemp = new List<double>();
                    var listBillsNotPaidDayByDayTemp = new List<double>();
                    var listBillsPaidDayByDayBoletoAndCreditTemp = new List<double>();
                    var listBillsNotPaidDayByDayBoletoAndCreditTemp = new List<double>();
                    var listBillsPaidDayByDayCheckTemp = new List<double>();
                    var listBillsNotPaidDayByDayCheckTemp = new List<double>();
                    for (int j = 1; j <= DateTime.DaysInMonth(dtStart.Year, dtStart.Month); j++)
                    {
                        listDaysInMonthTemp.Add(j);

                        // Bills are bucketed by the day number of their original due date and
                        // cheques by the day number of PayDate; entries without a due date are
                        // skipped.
                        var billPaidDayByDayBoletoAndCredit = listPaidClosed.Where(b => b.OriginalDueAtDate != null && b.OriginalDueAtDate.Value.Day == j).Select(b => b.AmountCharge).Sum(b => b);
                        var billPaidDayByDayCheck = (double)listBankPaidTempClosed.Where(b => b.PayDate.Day == j).Select(b => b.Value).Sum(b => b);
                        var billNotPaidDayByDayBoletoAndCredit = listNotPaidClosed.Where(b => b.OriginalDueAtDate != null && b.OriginalDueAtDate.Value.Day == j).Select(b => b.AmountCharge).Sum(b => b);
                        var billNotPaidDayByDayCheck = (double)listBankNotPaidTempClosed.Where(b => b.PayDate.Day == j).Select(b => b.Value).Sum(b => b);

                        // Each combined daily value is the bill part plus the cheque part, and
                        // those parts are also kept as separate series.
                        listBillsPaidDayByDayTemp.Add(billPaidDayByDayBoletoAndCredit + billPaidDayByDayCheck);
                        listBillsNotPaidDayByDayTemp.Add(billNotPaidDayByDayBoletoAndCredit + billNotPaidDayByDayCheck);

                        listBillsPaidDayByDayBoletoAndCreditTemp.Add(billPaidDayByDayBoletoAndCredit);
                        listBillsNotPaidDayByDayBoletoAndCreditTemp.Add(billNotPaidDayByDayBoletoAndCredit);
                        listBillsPaidDayByDayCheckTemp.Add(billPaidDayByDayCheck);
                        listBillsNotPaidDayByDayCheckTemp.Add(billNotPaidDayByDayCheck);
                    }

                    currentResume.ListDaysInMonth = listDaysInMonthTemp;
                    currentResume.ListBillsPaidDayByDay = listBillsPaidDayByDayTemp;
                    currentResume.ListBillsNotPaidDayByDay = listBillsNotPaidDayByDayTemp;
                    currentResume.ListBillsPaidDayByDayBoletoAndCredit = listBillsPaidDayByDayBoletoAndCreditTemp;
                    currentResume.ListBillsNotPaidDayByDayBoletoAndCredit = listBillsNotPaidDayByDayBoletoAndCreditTemp;
                    currentResume.ListBillsPaidDayByDayCheck = listBillsPaidDayByDayCheckTemp;
                    currentResume.ListBillsNotPaidDayByDayCheck = listBillsNotPaidDayByDayCheckTemp;

                    currentResume.Total = totalReceive;
                    currentResume.Received = totalReceiveGeted;
                    currentResume.NotReceived = totalNotReceiveTemp;

                    currentResume.BillsMonthly = totalBillsMonthly;
                    currentResume.ReceiveMonthly = totalReceiveMonthly;
                    currentResume.NotReceivedMonthly = totalNotReceiveMonthly;

                    currentResume.BillsSetup = totalBillsSetup;
                    currentResume.ReceiveSetup = totalReceiveSetup;
                    currentResume.NotReceivedSetup = totalNotReceiveSetup;

                    // Sums every cheque whose paid date falls in the requested month.
                    currentResume.TotalClearedCheck = (double)checkBankPaidTemp.Select(b => b.Value).ToList().Sum(b => b);
                    // Advanced payments are bills paid in this month but due after it; default
                    // payments are paid in this month but due before it.
                    currentResume.TotalAdvancedPayment = paid.Where(b => b.OriginalDueAtDate > currentTo).Select(b => b.AmountCharge).ToList().Sum(b => b);
                    currentResume.TotalAdvancedPaymentCheck = (double)checkBankPaidTemp.Where(b => b.PayDate > currentTo).Select(b => b.Value).ToList().Sum(b => b);
                    currentResume.TotalDefaultPayment = paid.Where(b => b.OriginalDueAtDate < dtFromToCompare).Select(b => b.AmountCharge).ToList().Sum(b => b);
                    currentResume.TotalDefaultPaymentCheck = (double)checkBankPaidTemp.Where(b => b.PayDate < dtFromToCompare).Select(b => b.Value).ToList().Sum(b => b);
                    // Already received means due in this month but paid before the month started.
                    // It runs a new query because paid only holds bills paid inside the window.
                    currentResume.TotalAlreadyReceived = MongoDbGeneral.AllFromVindi<BillsResource>((int)branch).Where(b => b.PaidAtDate < dtFromToCompare && b.OriginalDueAtDate >= dtFromToCompare && b.OriginalDueAtDate < currentTo && b.Status == "paid").Select(b => b.AmountCharge).ToList().Sum(b => b);
                    currentResume.TotalAlreadyReceivedCheck = (double)checkBankTemp.Where(b => b.PaidDate < dtFromToCompare && b.PayDate >= dtFromToCompare && b.PayDate < currentTo).Select(b => b.Value).ToList().Sum(b => b);
                }

                // Later windows end at 23:59 on the last day of the month; for a 30-day month,
                // adding one month and removing a day gives day 30, then hours and minutes are
                // added.
                dtStart = dtStart.AddMonths(1);
                currentTo = dtStart.AddMonths(1).AddDays(-1).AddHours(23).AddMinutes(59);
            }
            // The series lists are set after the loop, so each holds six entries in chronological
            // order, matching ListMonth.
            currentResume.ListMonth = listMonthsLabels;
            currentResume.ListTotal = listTotal;
            currentResume.ListReceived = listReceived;
            currentResume.ListBillsMonthly = listBillsMonthly;
            currentResume.ListReceiveMonthly = listReceiveMonthly;
            currentResume.ListBillsSetup = listBillsSetup;
            currentResume.ListReceiveSetup = listReceiveSetup;
            currentResume.ListNotReceived = listNotReceived;
            currentResume.ListPercentageLateCustomers = listPercentageLateCustomers;
            return currentResume;
        }
    }
}
