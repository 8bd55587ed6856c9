/*
 * Holds a financial summary: scalar totals plus lists indexed by month and by day of the month.
 * AddResumeReportObj merges another summary into this one by adding totals and adding list entries
 * position by position. The late-customer percentage is then recomputed from the merged sums
 * rather than added. Both objects must have their lists already filled with matching lengths
 * before a merge.
 */
using System.Collections.Generic;

namespace Logic.Report
{
    public class ResumeReportObj
    {
        #region Global properties

        /// <summary>
        /// The merge never touches ListMonth; the monthly double lists are combined index by index,
        /// so the same position must mean the same month in both objects.
        /// </summary>
        public List<string> ListMonth { get; set; }

        public List<double> ListTotal { get; set; }

        public List<double> ListReceived { get; set; }

        public List<double> ListBillsMonthly { get; set; }

        public List<double> ListReceiveMonthly { get; set; }

        public List<double> ListBillsSetup { get; set; }

        public List<double> ListReceiveSetup { get; set; }

        public List<double> ListNotReceived { get; set; }

        public List<double> ListPercentageLateCustomers { get; set; }

        /// <summary>
        /// Only its length is used, taken from the object being merged, to bound the day-by-day
        /// loop; its values are never added.
        /// </summary>
        public List<int> ListDaysInMonth { get; set; }

        public List<double> ListBillsPaidDayByDay { get; set; }

        public List<double> ListBillsNotPaidDayByDay { get; set; }

        public List<double> ListBillsPaidDayByDayBoletoAndCredit { get; set; }

        public List<double> ListBillsNotPaidDayByDayBoletoAndCredit { get; set; }

        public List<double> ListBillsPaidDayByDayCheck { get; set; }

        public List<double> ListBillsNotPaidDayByDayCheck { get; set; }

        public double Total { get; set; }

        public double Received { get; set; }

        public double NotReceived { get; set; }

        public double BillsMonthly { get; set; }

        public double ReceiveMonthly { get; set; }

        public double NotReceivedMonthly { get; set; }

        public double BillsSetup { get; set; }

        public double ReceiveSetup { get; set; }

        public double NotReceivedSetup { get; set; }

        public double TotalClearedCheck { get; set; }

        public double TotalAdvancedPayment { get; set; }

        public double TotalAdvancedPaymentCheck { get; set; }

        public double TotalDefaultPayment { get; set; }

        public double TotalDefaultPaymentCheck { get; set; }

        public double TotalAlreadyReceived { get; set; }

        public double TotalAlreadyReceivedCheck { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Mutates this object and leaves the argument unchanged; calling it repeatedly accumulates
        /// several summaries into one.
        /// </summary>
        public void AddResumeReportObj(ResumeReportObj resmRptObj)
        {
            this.Total += resmRptObj.Total;
            this.Received += resmRptObj.Received;
            this.NotReceived += resmRptObj.NotReceived;
            this.BillsMonthly += resmRptObj.BillsMonthly;
            this.ReceiveMonthly += resmRptObj.ReceiveMonthly;
            this.NotReceivedMonthly += resmRptObj.NotReceivedMonthly;
            this.BillsSetup += resmRptObj.BillsSetup;
            this.ReceiveSetup += resmRptObj.ReceiveSetup;
            this.NotReceivedSetup += resmRptObj.NotReceivedSetup;
            this.TotalClearedCheck += resmRptObj.TotalClearedCheck;
            this.TotalAdvancedPayment += resmRptObj.TotalAdvancedPayment;
            this.TotalAdvancedPaymentCheck += resmRptObj.TotalAdvancedPaymentCheck;
            this.TotalDefaultPayment += resmRptObj.TotalDefaultPayment;
            this.TotalDefaultPaymentCheck += resmRptObj.TotalDefaultPaymentCheck;
            this.TotalAlreadyReceived += resmRptObj.TotalAlreadyReceived;
            this.TotalAlreadyReceivedCheck += resmRptObj.TotalAlreadyReceivedCheck;

            // The month count comes from the argument's ListBillsMonthly, so every monthly list on
            // both sides must be at least that long, or the indexing throws.
            for (int j = 0; j < resmRptObj.ListBillsMonthly.Count; j++)
            {
                this.ListTotal[j] += resmRptObj.ListTotal[j];
                this.ListReceived[j] += resmRptObj.ListReceived[j];
                this.ListBillsMonthly[j] += resmRptObj.ListBillsMonthly[j];
                this.ListReceiveMonthly[j] += resmRptObj.ListReceiveMonthly[j];
                this.ListBillsSetup[j] += resmRptObj.ListBillsSetup[j];
                this.ListReceiveSetup[j] += resmRptObj.ListReceiveSetup[j];
                this.ListNotReceived[j] += resmRptObj.ListNotReceived[j];
            }
            // The day lists on both sides must be at least as long as the argument's
            // ListDaysInMonth.
            for (int i = 0; i < resmRptObj.ListDaysInMonth.Count; i++)
            {
                this.ListBillsPaidDayByDay[i] += resmRptObj.ListBillsPaidDayByDay[i];
                this.ListBillsNotPaidDayByDay[i] += resmRptObj.ListBillsNotPaidDayByDay[i];
                this.ListBillsPaidDayByDayBoletoAndCredit[i] += resmRptObj.ListBillsPaidDayByDayBoletoAndCredit[i];
                this.ListBillsNotPaidDayByDayBoletoAndCredit[i] += resmRptObj.ListBillsNotPaidDayByDayBoletoAndCredit[i];
                this.ListBillsPaidDayByDayCheck[i] += resmRptObj.ListBillsPaidDayByDayCheck[i];
                this.ListBillsNotPaidDayByDayCheck[i] += resmRptObj.ListBillsNotPaidDayByDayCheck[i];
            }
            for (int j = 0; j < resmRptObj.ListBillsMonthly.Count; j++)
            {
                // Recomputed from the merged sums, so averaging percentages is avoided: with
                // merged total 200 and not received 50 the entry becomes 25. A zero total skips
                // the division, and an entry where either value is zero keeps whatever it held
                // before.
                if (ListTotal[j] != 0 && ListNotReceived[j] != 0)
                {
                    this.ListPercentageLateCustomers[j] = ((this.ListNotReceived[j] * 100) / this.ListTotal[j]);
                }
            }

        }
        #endregion
    }
}
