/*
 * Defines contract-emission statuses and a service that lists, filters, approves or rejects
 * company emission contracts by salesperson, supervisors, date ranges or CNPJ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;

namespace Logic.CompanyContractEmission
{
    /// <summary>
    /// Values step by 10 from Canceled at 0; All (50) sits numerically below Approved (60), so
    /// sorting by value does not put All last.
    /// </summary>
    public enum EnumStatusContract
    {
        Canceled = 0,
        PendingCustomer = 10,
        PendingSales = 20,
        PendingFinancial = 30,
        CompanyTest = 40,
        All = 50,
        Approved = 60
    }

    public interface ICompanyContractEmissionService
    {
        /// <summary>
        /// An idSales of 0 is the default when the caller passes none.
        /// </summary>
        IEnumerable<object> GetAllCompanyContractEmission(DateTime? StartDate, DateTime? EndDate, string status, int idSales = 0);
        IEnumerable<object> GetAllCompanyContractEmissionSupervisor(DateTime? startDate, DateTime? endDate, DateTime? dateFromApproved, 
                                                                    DateTime? dateToApproved, string status, int[] idSalesSupervisor);
        IQueryable<Data.CompanyContractEmission> GetCompanyContractEmissionByIdSales(int idSales, DateTime StartDate, DateTime EndDate, bool registerDate);
        List<Data.CompanyContractEmission> GetCompanyContractEmissionByIdSales();
        /// <summary>
        /// Besides the bool result, hands back the resulting status as text through the out
        /// parameter.
        /// </summary>
        bool AprovedContractFinancialCommercial(string cnpj, bool aproved, bool IsFinancial, out string status);
        bool NotAprovedContractFinancialCommercial(string cnpj);
        List<string> GetCNPJsCompanyTest();
        Data.CompanyContractEmission GetContractEmissionByCnpj(string cnpj);
    }
}
