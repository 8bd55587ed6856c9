using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;
using Logic.Report.Implantation;

namespace Logic.CompanyImplantation
{
    /// <summary>
    /// Rating given to a salesman after an onboarding. The values are spaced by 10 and are likely
    /// stored as integers, so they must not change.
    /// </summary>
    public enum EnumEvaluateSalesMan
    {
        /// <summary>
        /// Ruim
        /// </summary>
        Bad = 10,

        /// <summary>
        /// Neutro // Médio
        /// </summary>
        Neutral = 20,

        /// <summary>
        /// Bom
        /// </summary>
        Good = 30
    }

    /// <summary>
    /// Onboarding progress: Pending, then Scheduled, then Completed. Values are spaced by 10, so
    /// new steps can be inserted between them.
    /// </summary>
    public enum EnumStatusImplantation
    {
        /// <summary>
        /// Pendente
        /// </summary>
        Pending = 20,

        /// <summary>
        /// Agendada
        /// </summary>
        Scheduled = 30,

        /// <summary>
        /// Concluída
        /// </summary>
        Completed = 40
    }

    /// <summary>
    /// Onboarding ("implantation") records for companies, with their scheduling, support
    /// assignment, completion and ratings.
    /// </summary>
    public interface ICompanyImplantionService
    {
        /// <summary>
        /// Gets a list of Company Implantation
        /// </summary>
        /// <returns></returns>
        List<Data.CompanyImplantation> GetAllCompanyImplantation();

        /// <summary>
        /// Gets just a Company Implantation by company id
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns>the object with the information about the company</returns>
        Data.CompanyImplantation GetCompanyImplantion(int companyId);

        /// <summary>
        /// Saves OR updates the implantation
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="status"></param>
        /// <param name="suportId"></param>
        /// <param name="dateScheduling"></param>
        /// <param name="dateConclusion"></param>
        /// <param name="commentScheduling"></param>
        /// <param name="commentImplantation"></param>
        /// <returns>If the Save OR update was sucessful</returns>
        bool SaveUpdateImplantation(int companyId, int status, int? suportId, DateTime? dateScheduling, DateTime? dateConclusion,
            string commentScheduling, string commentImplantation, int? salesRating, string customersId);

        /// <summary>
        /// Save the evalutation
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="statusRating"></param>
        /// <param name="commentSalesMan"></param>
        /// <returns></returns>
        bool SaveSalesManImplantationRating(int companyId, int statusRating, string commentSalesMan);

        /// <summary>
        /// Save or update an evaluation by sales man for a company implantation
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="statusRating"></param>
        /// <param name="commentSalesMan"></param>
        /// <returns></returns>
        bool SaveUpdateSalesManImplantationRating(int companyId, int statusRating, string commentSalesMan);

        /// <summary>
        /// List the implantations select company
        /// </summary>
        /// <param name="cnpj"></param>
        /// <param name="razaoSocial"></param>
        /// <param name="salesEmail"></param>
        /// <param name="status"></param>
        /// <param name="suportId"></param>
        /// <param name="dateRegisterStart"></param>
        /// <param name="dateRegisterEnd"></param>
        /// <param name="dateAgendStart"></param>
        /// <param name="dateAgendEnd"></param>
        /// <param name="dateConclusionStart"></param>
        /// <param name="dateConclusionEnd"></param>
        /// <returns>Object that select</returns>
        IEnumerable<object> GetCompanyImplantationSelectCompany(string cnpj, string razaoSocial, string salesEmail,
            int? status, int? suportId, DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateAgendStart,
            DateTime? dateAgendEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd);

        /// <summary>
        /// Takes the same filters as GetCompanyImplantationSelectCompany, shaped for spreadsheet
        /// export.
        /// </summary>
        IEnumerable<object> GetCompanyImplantationSelectCompanyExcelExport(string cnpj, string razaoSocial, string salesEmail,
            int? status, int? suportId, DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateAgendStart,
            DateTime? dateAgendEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd);

        /// <summary>
        /// Restricted to one salesman's companies.
        /// </summary>
        IEnumerable<object> GetCompanyImplantationSelectCompanyBySalesMan(string cnpj, int? status, int salesId,
            DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd, int currentCustomer);

        /// <summary>
        /// Count Implantation case ot status
        /// </summary>
        /// <returns></returns>
        int CountImplantationNotStatus(DateTime? dateStart, DateTime? dateEnd);

        IQueryable<Data.CompanyImplantation> GetCompanyImplantionsNotSendMail();

        string LinkReviewImplantation(string email);

        ImplantationReportObj CompanyImplantationReport(DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd);
    }

    /// <summary>
    /// Customers' ratings of onboarding and of onboarding support.
    /// </summary>
    public interface IImplantationEvaluationService
    {

        bool ExistComment(string email);

        ImplantationEvaluation GetImplantationEvaluantion(int customerId);

        List<ImplantationEvaluation> GetListImplantationEvaluationsByCompany(int companyId);

        bool SaveEvaluationImplantation(int customerId, int companyId, string comment, int ratingImplantation, int ratingSupportImplantation);

        /// <summary>
        /// Returns a count for each rating value.
        /// </summary>
        List<int> NumberEvaluationImplantation();

        /// <summary>
        /// Returns the overall average rating.
        /// </summary>
        double MedioGeneralImplantation();
    }

}
