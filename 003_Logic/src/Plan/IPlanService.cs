/*
 * Declares plan and contract handling: pending sales proposals keyed by CNPJ, contract emission
 * records and their approval, and contracting, fetching and readjusting the five plan kinds in
 * EnumPlanType. It also covers saving bank checks and marking them cleared or bounced. Each plan
 * kind has a matching Get…ById, Contract… and Readjust… method.
 */
using System;
using System.Collections.Generic;
using Logic.Data;
using Logic.Vindi;
using Logic.Contract;
using Logic.Message;

namespace Logic.Plan
{
    /// <summary>
    /// None is 0, so a default-initialised value means no plan, and the other kinds step by 10.
    /// DesactivatingPlan, CompaniesToReadjust and AccountVerification use this value to pick a plan
    /// kind.
    /// </summary>
    public enum EnumPlanType { None = 0, Cofre = 10, Nfe = 20, Folha = 30, Emissor = 40, Sped = 50 }

    public interface IPlanService
    {
        bool SaveProposal(ProposalPending contract);
        ProposalPending GetProposalPending(string cnpj);
        List<ProposalPending> ListProposalsPendings(int saleMan);
        bool DeleteProposal(string cnpj);

        /// <summary>
        /// Takes three separate confirmations, from customer, financial and sales, and returns one
        /// bool for the contract of that CNPJ.
        /// </summary>
        bool CompanyContractApproved(string cnpj, bool confirmByCustomer, bool confirmByFinancial, bool confirmBySales);
        void SendMessageContractSlack(Data.CompanyContractEmission companyContract, EnumSlackTypeMessage typeMessage);

        EmissorPlan GetEmissorPlanById(int emissorPlanId);
        CofrePlan GetCofrePlanById(int cofrePlanId);
        NfePlan GetNfePlanById(int nfePlanId);
        SpedPlan GetSpedPlanById(int spedPlanId);
        FolhaPlan GetFolhaPlanById(int folhaPlanId);

        /// <summary>
        /// Quantities and the monthly value arrive as strings, so parsing is left to the
        /// implementation. limitUseDate may be null, while lastReadjust must always be given. The
        /// other Contract methods follow the same shape.
        /// </summary>
        EmissorPlan ContractEmissorPlan(Company company, bool active, bool recurrentPayment, string userNumber,
                                           string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust);

        CofrePlan ContractCofrePlan(Company company, bool active, string userLimit, string fileStorageGb, string xmlStorage,
                                           string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust);


        /// <summary>
        /// Edit NFe OBS internal and Rural Price Specifically
        /// </summary>
        void EditObsNfePlan(Company company, string obs, double ruralPrice);

        NfePlan ContractNfePlan(Company company, bool active, string xmlQuantity, string certificateNumber,
                                      string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust);

        FolhaPlan ContractFolhaPlan(Company company, bool active, string eldeRenErpName,
                                       string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust);

        SpedPlan ContractSpedPlan(Company company, bool active, string cnpjNumber,
                                       string valMonthly, string obs, DateTime? limitUseDate, DateTime lastReadjust);

        void UpdateGeneralObsAndLimitDate(Company company, string obs, DateTime? limitUseDate);

        void DesactivatingPlan(Company company, EnumPlanType planType);

        CompanyContractPlan GetCompanyContracted(int companyID);
        bool SaveCompanyContractEmission(Data.CompanyContractEmission companyContractEmission);
        /// <summary>
        /// Each of these three lookups returns a CompanyContractEmissionObj and also hands back the
        /// underlying Data.CompanyContractEmission entity through the out parameter.
        /// </summary>
        CompanyContractEmissionObj GetCompanyContractEmissionByEmailDirector(string emailDirector, out Data.CompanyContractEmission companyContract);
        CompanyContractEmissionObj GetCompanyContractEmissionByCnpj(string cnpj, out Data.CompanyContractEmission companyContract);      
        CompanyContractEmissionObj GetCompanyContractEmissionByCnpjOrEmail(string cnpj, string email, out Data.CompanyContractEmission contract);
        bool GetContractExistCNPJorCPF(string CNPJorCPF);
        bool GetContractExistCNPJorCPFTest(string CNPJorCPF);
        bool CreateFullCompanyFromCompanyContractEmission(string cnpj);
        /// <summary>
        /// Readjust methods take the plan id, the new value as a decimal, the acting customer and a
        /// readjust company id. Unlike the Contract methods, they return nothing.
        /// </summary>
        void ReadjustCofrePlan(int cofrePlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId);
        void ReadjustNfePlan(int nfePlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId);
        void ReadjustFolhaPlan(int folhaPlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId);
        void ReadjustEmissorPlan(int emissorPlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId);
        void ReadjustSpedPlan(int spedPlanId, decimal newValue, Customer currentCustomer, int readjustCompanyId);

        PaymentBankCheckSaved SaveBankCheck(PaymentBankCheckSaved bankCheck);
        void EditBankCheck(PaymentBankCheckSaved check);
        PaymentBankCheckSaved GetBankCheck(int id, string cnpj);  
        /// <summary>
        /// The clearing flag picks between the two outcomes in the name: true for clearing, false
        /// for bounce.
        /// </summary>
        void ClearingOrBounceCheck(int bankCheckId, bool clearing);
        /// <summary>
        /// Every date filter, refMonthlyFee and branch are nullable, so each can be left unset. The
        /// rows come back untyped, with a decimal total in the out parameter.
        /// </summary>
        IEnumerable<object> ListBankCheck(DateTime? dateStart, DateTime? endDate, DateTime? paidDateStart,
            DateTime? paidDateEnd, int companyId, bool? refMonthlyFee, Logic.Payment.EnumBranch? branch, out decimal totalValue);
    }   
}
