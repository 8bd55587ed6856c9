/*
 * Describes the report add-on contract, whose only extra setting is the number of retention
 * months. AdditionalProps lists that setting by name so it can be edited generically.
 * SetAdditionalPropValue and GetAdditionalPropValue convert it between text and the int field. A
 * static helper looks up a company's retention months through the extra-contract service resolved
 * from IoC.
 */
using System;
using System.Linq;

namespace Logic.Contract
{
    [Serializable]
    public class ReportContract : IExtraContract
    {
        public EnumExtraContractType ExtraContractType => EnumExtraContractType.Report;
        public decimal Value { get; set; }
        public string Obs { get; set; }
        public bool Active { get; set; }
        public DateTime ContractedDate { get; set; }
        public DateTime RefreshDate { get; set; }
        public DateTime LastReadjust { get; set; }
        public DateTime? LimitDate { get; set; }
        public int RetentionMonths { get; set; }

        /// <summary>
        /// Returns a new list on each access. Its "RetentionMonths" key must match the name tested
        /// in the setter and getter below.
        /// </summary>
        public System.Collections.Generic.List<ExtraContractAdditionalProps> AdditionalProps
        {
            get
            {
                return new System.Collections.Generic.List<ExtraContractAdditionalProps>()
                    {
                        new ExtraContractAdditionalProps("Meses Retenção", "RetentionMonths", "int", "val-num")
                    };
            }
        }

        /// <summary>
        /// Unknown names are ignored. Non-numeric text makes Convert.ToInt32 throw, and null sets
        /// zero.
        /// </summary>
        public void SetAdditionalPropValue(string name, string value)
        {
            if (name == "RetentionMonths")
                RetentionMonths = Convert.ToInt32(value);
        }

        public string GetAdditionalPropValue(string name)
        {
            if (name == "RetentionMonths")
                return RetentionMonths.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Reads only the company's first contract plan. Returns null when there are no plans
        /// (First throws), when the plan has no extra contract, or when the lookup or cast fails,
        /// since every exception is swallowed.
        /// </summary>
        public static int? GetContractRetentionMonthForCompanyUtility(Logic.Data.Company comp)
        {
            try
            {
                var companyContractPlan = comp.CompanyContractPlans.First();

                if (companyContractPlan.ExtraContractId == null)
                    return null;

                var serviceExtraContract = Infrastructure.IoC.Resolve<IExtraContractService>();
                return ((ReportContract)serviceExtraContract.GetExtraContract(companyContractPlan.ExtraContractId.Value, EnumExtraContractType.Report)).RetentionMonths;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
    }
}
