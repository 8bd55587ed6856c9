/*
 * Holds the figures of the implantation report; totals, averages and percentages are stored as
 * strings, so any computing and formatting happens before they are assigned.
 */
using System.Collections.Generic;

namespace Logic.Report.Implantation
{
    public class ImplantationReportObj
    {
        #region Global Properties

        public string TotalImplantationCompleted { get; set; }

        public string TotalImplantationScheduled { get; set; }

        public string TotalImplantationPendent { get; set; }

        public string TotalImplantationWithouStatus { get; set; }

        public string AverageTimeRegisterToImplantation { get; set; }

        public string AvegareImplantationScoreByCustomers { get; set; }

        public string PercentImplationGood { get; set; }

        public string PercentImplationNeutral { get; set; }

        public string PercentImplationBad { get; set; }

        public string PercentSalesManGood { get; set; }

        public string PercentSalesManNeutral { get; set; }

        public string PercentSalesManBad { get; set; }

        /// <summary>
        /// Each dictionary maps a string key to an int; this class never fills or reads them, so
        /// their keys and values depend entirely on the code that builds the report.
        /// </summary>
        public Dictionary<string, int> DicSuportNameSuportId { get; set; }

        public Dictionary<string, int> DicSuportNameAndNumberScheduled { get; set; }

        public Dictionary<string, int> DicSuportNameAndNumberCompleted { get; set; }

        public Dictionary<string, int> DicSuportNameAndMediaRating { get; set; }

        public Dictionary<string, int> DicTotalImplantationDayaDay { get; set; }

        #endregion
    }
}
