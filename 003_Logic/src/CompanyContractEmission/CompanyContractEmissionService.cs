/*
 * Queries and updates contract-emission records in the CofreEntities context. Two report methods
 * filter records by cancel flag, date ranges, salesperson and an approval status string. They then
 * load the rows and project each one to an anonymous object, taking the company name and plan data
 * from the stored CompanyContractEmissionObj byte array after deserializing it. The YesOrNo,
 * ValueMonth, QuantXml and DateFirstMonth helpers turn that object into display values, where plan
 * types 1 to 5 select the Cofre, NFe, Folha, Emissor and Sped plans. The approval flow finds a
 * record by CNPJ and saves the new flags first; only when both sales and financial approval are
 * set does it create the company through PlanService, send notifications and sync with Vindi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;
using Logic.Message;
using Logic.Plan;
using Logic.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logic.CompanyContractEmission
{
    public class CompanyContractEmissionService : ICompanyContractEmissionService
    {
        /// <summary>
        /// Every method reads and writes through this one context, and changes are persisted with
        /// SaveChanges on it.
        /// </summary>
        private readonly CofreEntities context;
        /// <summary>
        /// Resolved from the IoC container each time the property is read; no service instance is
        /// stored in a field.
        /// </summary>
        protected Plan.IPlanService PlanService => Infrastructure.IoC.Resolve<Plan.IPlanService>();
        protected Users.ICompanyService CompanyService => Infrastructure.IoC.Resolve<Users.ICompanyService>();

		protected Vindi.IVindiService VindiService => Infrastructure.IoC.Resolve<Vindi.IVindiService>();

		public CompanyContractEmissionService(CofreEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Retorna todos os registro de contrato
        /// </summary>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="status"></param>
        /// <param name="idSales"></param>
        /// <returns></returns>
        public IEnumerable<dynamic> GetAllCompanyContractEmission(DateTime? StartDate, DateTime? EndDate, string status, int idSales = 0)
        {
            // Only the status "Canceled" selects canceled rows; every other status, null included,
            // limits the query to records that are not canceled before any other filter applies.
            var canceled = status == "Canceled";
            IQueryable<Data.CompanyContractEmission> resultQuery =
                context.CompanyContractEmissions.Where(i => i.Canceled == canceled);
            // Both bounds are inclusive and test CreatedOn; a null bound leaves that side of the
            // range open.
            if (StartDate != null)
            {
                resultQuery = resultQuery.Where(i => i.CreatedOn >= StartDate);
            }
            if (EndDate != null)
            {
                resultQuery = resultQuery.Where(i => i.CreatedOn <= EndDate);
            }
            // Zero means no salesperson filter.
            if (idSales != 0)
            {
                resultQuery = resultQuery.Where(i => i.CustomerSalesManId == idSales);
            }
            // Status names must match exactly; a value with no branch here, such as "Canceled",
            // leaves only the cancel filter. Example: "PendingSales" returns rows with Canceled
            // false and ContractApprovedBySales false.
            if (status != null && status != "All")
            {
                if (status == "Approved")
                {
                    resultQuery =
                        resultQuery.Where(
                            i => i.ContractApprovedByCustomer && i.ContractApprovedBySales && i.ContractApprovedByFinancial);
                }
                if (status == "PendingCustomer")
                {
                    resultQuery = resultQuery.Where(i => !i.ContractApprovedByCustomer);
                }
                if (status == "PendingSales")
                {
                    resultQuery = resultQuery.Where(i => !i.ContractApprovedBySales);
                }
                if (status == "PendingFinancial")
                {
                    resultQuery = resultQuery.Where(i => !i.ContractApprovedByFinancial);
                }
                if (status == "CompanyTest")
                {
                    resultQuery = resultQuery.Where(i => i.CompanyTest);
                }
            }
            // ToList runs the query first, so the projection below deserializes the byte array and
            // calls the local helpers in memory on the loaded rows; DatePrecedure shows
            // RegisterDate as dd/MM/yyyy.
            return resultQuery.ToList().Select(all => new
            {
                Company_Name = CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj).Company.FantasyName,
                CNPJ = all.CompanyCnpj,
                DatePrecedure = string.Format("{0:dd/MM/yyyy}",all.RegisterDate),
                Contract_Client = YesOrNo(all.ContractApprovedByCustomer),
                Contract_Sales = YesOrNo(all.ContractApprovedBySales),
                Contract_Financial = YesOrNo(all.ContractApprovedByFinancial),
                ValueImplant = all.ValueImplant
            });
        }

        /// <summary>
        /// Same cancel and CreatedOn filters as above, plus inclusive bounds on RegisterDate, which
        /// the approval flow stamps, and a list of salespeople. The status names differ here:
        /// "Pending" selects missing sales approval, and no branch tests financial approval.
        /// </summary>
        public IEnumerable<dynamic> GetAllCompanyContractEmissionSupervisor(DateTime? startDate, DateTime? endDate,DateTime? dateFromApproved,DateTime? dateToApproved,string status,int[] idSalesSupervisor)
        {
	        var canceled = status == "Canceled";

			IQueryable<Data.CompanyContractEmission> resultQuery =
				context.CompanyContractEmissions.Where(i => i.Canceled == canceled);
	        if (startDate != null)
	        {
		        resultQuery = resultQuery.Where(i => i.CreatedOn >= startDate);
	        }
	        if (endDate != null)
	        {
		        resultQuery = resultQuery.Where(i => i.CreatedOn <= endDate);
	        }
	        if (dateFromApproved != null)
	        {
		        resultQuery = resultQuery.Where(i => i.RegisterDate >= dateFromApproved);
	        }
	        if (dateToApproved != null)
	        {
		        resultQuery = resultQuery.Where(i => i.RegisterDate <= dateToApproved);
	        }
	        // Keeps only records whose salesperson id is in the array; an empty array yields no
	        // rows.
	        resultQuery = resultQuery.Where(i => idSalesSupervisor.Contains(i.CustomerSalesManId));
	        if (status != null && status != "All")
	        {
		        if (status == "Approved")
		        {
			        resultQuery =
				        resultQuery.Where(
					        i => i.ContractApprovedByCustomer && i.ContractApprovedBySales && i.ContractApprovedByFinancial);
		        }
		        if (status == "PendingCustomer")
		        {
			        resultQuery = resultQuery.Where(i => !i.ContractApprovedByCustomer);
		        }
		        if (status == "Pending")
		        {
			        resultQuery = resultQuery.Where(i => !i.ContractApprovedBySales);
		        }
				if (status == "CompanyTest")
				{
					resultQuery = resultQuery.Where(i => i.CompanyTest);
				}
			}
	        // Each plan column deserializes the byte array again. Nm_Customer looks up the
	        // salesperson's name with one customer-service call per row. Type codes: 1 Cofre, 2
	        // NFe, 3 Folha, 4 Emissor.
	        return resultQuery.ToList().Select(all => new
	        {
		        Nm_Customer = UserName(all.CustomerSalesManId),
		        Company_Name = CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj).Company.FantasyName,
		        CNPJ = all.CompanyCnpj,
		        DatePrecedure = string.Format("{0:dd/MM/yyyy}", all.RegisterDate),
		        Contract_Client = YesOrNo(all.ContractApprovedByCustomer),
		        Contract_Sales = YesOrNo(all.ContractApprovedBySales),
		        Contract_Financial = YesOrNo(all.ContractApprovedByFinancial),
		        ValueImplant = all.ValueImplant,
				Payment_Conditions = all.PaymentConditions,
				First_Month = DateFirstMonth(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj).PaymentRule),
				Plan_Cofr = YesOrNo(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 1),
				Value_Plan_Cofr = ValueMonth(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 1),
				Plan_NF = YesOrNo(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 2),
				Value_Plan_NF = ValueMonth(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 2),
				QuantXML = QuantXml(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj)),
				Plan_Folha = YesOrNo(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 3),
				Value_Plan_Folha = ValueMonth(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 3),
				Plan_NFSE = YesOrNo(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 4),
				Value_Plan_NFSE = ValueMonth(CompanyContractEmissionObj.ByteArrayToCompanyContractEmissionObj(all.CompanyContractEmissionObj), 4),
			});
		}

        /// <summary>
        /// When registerDate is true the range applies to RegisterDate, otherwise to CreatedOn;
        /// both bounds are inclusive. The IQueryable is returned unexecuted, so callers can add
        /// filters before it runs.
        /// </summary>
        public IQueryable<Data.CompanyContractEmission> GetCompanyContractEmissionByIdSales(int idSales,DateTime StartDate, DateTime EndDate, Boolean registerDate)
        {
            if (registerDate)
            {
                return context.CompanyContractEmissions.Where(
                 i => i.CustomerSalesManId == idSales && i.RegisterDate >= StartDate && i.RegisterDate <= EndDate);
            }
            return context.CompanyContractEmissions.Where(
                i => i.CustomerSalesManId == idSales && i.CreatedOn >= StartDate && i.CreatedOn <= EndDate);
        }

        /// <summary>
        /// Loads records that the customer approved but whose company is not yet registered
        /// (CompanyRegister false).
        /// </summary>
        public List<Data.CompanyContractEmission> GetCompanyContractEmissionByIdSales()
        {
            return context.CompanyContractEmissions.Where(i => i.ContractApprovedByCustomer && !i.CompanyRegister).ToList();
        }

        /// <summary>
        /// Returns the first record with this CNPJ, or null if none exists.
        /// </summary>
        public Data.CompanyContractEmission GetContractEmissionByCnpj(string cnpj)
        {
            return context.CompanyContractEmissions.FirstOrDefault(i => i.CompanyCnpj == cnpj);
        }

        public string YesOrNo(Boolean yesOrNo)
        {
            if (yesOrNo)
            {
                return "Sim";
            }
            return "Não";
        }

		/// <summary>
		/// Returns "Sim" only when the plan chosen by type exists and is Active. A missing plan, an
		/// inactive plan or a type outside 1 to 5 returns "Não". Example: type 2 with an active
		/// NfePlan returns "Sim" even when CofrePlan is null.
		/// </summary>
		public string YesOrNo(Plan.CompanyContractEmissionObj yesOrNo, int type)
		{
			if (yesOrNo.CofrePlan != null && type == 1 &&yesOrNo.CofrePlan.Active)
			{
				return "Sim";
			}
			if (yesOrNo.NfePlan != null && type == 2 && yesOrNo.NfePlan.Active)
			{
				return "Sim";
			}
			if (yesOrNo.FolhaPlan != null && type == 3 && yesOrNo.FolhaPlan.Active)
			{
				return "Sim";
			}
			if (yesOrNo.EmissorPlan != null && type == 4 && yesOrNo.EmissorPlan.Active)
			{
				return "Sim";
			}
			if (yesOrNo.SpedPlan != null && type == 5 && yesOrNo.SpedPlan.Active)
			{
				return "Sim";
			}
			return "Não";
		}

		/// <summary>
		/// Uses the same type-to-plan selection as YesOrNo and returns that plan's Value. A missing
		/// or inactive plan, or an unknown type, returns 0.
		/// </summary>
		public decimal ValueMonth(Plan.CompanyContractEmissionObj yesOrNo, int type)
		{
			if (yesOrNo.CofrePlan != null && type == 1 && yesOrNo.CofrePlan.Active)
			{
				return yesOrNo.CofrePlan.Value;
			}
			if (yesOrNo.NfePlan != null && type == 2 && yesOrNo.NfePlan.Active)
			{
				return yesOrNo.NfePlan.Value;
			}
			if (yesOrNo.FolhaPlan != null && type == 3 && yesOrNo.FolhaPlan.Active)
			{
				return yesOrNo.FolhaPlan.Value;
			}
			if (yesOrNo.EmissorPlan != null && type == 4 && yesOrNo.EmissorPlan.Active)
			{
				return yesOrNo.EmissorPlan.Value;
			}
			if (yesOrNo.SpedPlan != null && type == 5 && yesOrNo.SpedPlan.Active)
			{
				return yesOrNo.SpedPlan.Value;
			}
			return 0;
		}

        /// <summary>
        /// A null obj makes ?. yield null, which the interpolation turns into an empty string;
        /// otherwise the result is FirstBillingMonth as dd/MM/yyyy.
        /// </summary>
        public string DateFirstMonth(Logic.Data.PaymentRule obj)
        {
            return $"{obj?.FirstBillingMonth.ToString("dd/MM/yyyy")}" ?? "";
        }

        /// <summary>
        /// Returns the XML allowance of an active NFe plan, or 0 when there is no NFe plan or it is
        /// inactive.
        /// </summary>
        public int QuantXml(CompanyContractEmissionObj obj)
        {
            if (obj.NfePlan != null && obj.NfePlan.Active)
            {
                return obj.NfePlan.XmlQuantity;
            }
            else
            {
                return 0;
            }     
        }
        /// <summary>
        /// Returns false when no record has this CNPJ. Otherwise it sets CompanyTest when Companies
        /// already holds that CNPJ, clears customer approval, saves and returns true.
        /// </summary>
        public bool NotAprovedContractFinancialCommercial(string cnpj)
        {
            var companyExist = context.CompanyContractEmissions.FirstOrDefault(i => i.CompanyCnpj == cnpj);
            if (companyExist == null)
            {
                return false;
            }
            
            companyExist.CompanyTest = context.Companies.Any(i => i.CNPJorCPF == cnpj);
            companyExist.ContractApprovedByCustomer = false;
            context.SaveChanges();
            return true;
        }


        /// <summary>
        /// Returns true when the flags are saved and either full approval is still missing or the
        /// company was created. It returns false for an unknown CNPJ, a failed creation, a
        /// non-digital contract without attached files, or an exception before creation succeeds.
        /// </summary>
        public bool AprovedContractFinancialCommercial(string cnpj, bool approveSales, bool aprovedFinancial, out string status)
        {
            var result = false;
            status = "";
            try
            {
                var companyExist = context.CompanyContractEmissions.FirstOrDefault(i => i.CompanyCnpj == cnpj);
                if (companyExist == null)
                {
                    return false;
                }
                // The flags are saved before any company creation, so they persist even when a
                // later step fails or the method returns false.
                companyExist.ContractApprovedByFinancial = aprovedFinancial;
                companyExist.ContractApprovedBySales = approveSales;
                // RegisterDate is stamped only when both flags are true in this call, and the
                // supervisor report's approval-date filters read it. The non-short-circuit & on
                // two bools gives the same result as &&.
                if (aprovedFinancial & approveSales)
                {
                    companyExist.RegisterDate = DateTime.Now;
                }
                context.SaveChanges();
                if (companyExist.ContractApprovedByFinancial && companyExist.ContractApprovedBySales)
                {
                    // A "digital" contract creates the company at once and sends the welcome
                    // message with the contracts attached; any other method first needs attached
                    // files.
                    if (companyExist.ContractMethod == "digital")
                    {
                        result = PlanService.CreateFullCompanyFromCompanyContractEmission(cnpj);
                        // When creation fails, status stays empty and no message, Slack notice or
                        // Vindi sync follows.
                        if (!result) return result;
                        Infrastructure.IoC.Resolve<IMessageService>().SendingWelcomeWithContractsInAttachment(cnpj, companyExist);
                        PlanService.SendMessageContractSlack(companyExist, EnumSlackTypeMessage.ContractApproved);
                        // status starts with SyncVindi's message, which may contain error text,
                        // and the success text is appended to it.
                        status = SyncVindi(cnpj);
                        status += " Empresa Criada com sucesso.";
                    }
                    else
                    {
                        Data.CompanyContractEmission obj;
                        // Reloads the contract through PlanService; obj receives the data record
                        // that the Slack message uses.
                        var contract = PlanService.GetCompanyContractEmissionByCnpj(cnpj, out obj);
                        if (contract.files != null && contract.files.Count > 0)
                        {
                            result = PlanService.CreateFullCompanyFromCompanyContractEmission(cnpj);
                            if(!result)return result;
                            PlanService.SendMessageContractSlack(obj, EnumSlackTypeMessage.ContractApproved);
                            status = SyncVindi(cnpj);
                            status += " Empresa Criada com sucesso.";
                        }
                        else
                        {
                            // The approval flags were already saved above; only company creation
                            // waits for the files.
                            status = "Alteração salva com sucesso, mas ainda falta anexar o contrato para criar a empresa.";
                            return false;
                        }
                    }
                }
                else
                {
                    status = "Alteração salva com sucesso.";
                }
                return true;
            }
            catch (Exception e)
            {
                // The exception text is appended to status. result stays false unless company
                // creation had already succeeded, in which case the method still returns true.
                status = "Erro ao tentar aprovar contrato" + e;
                return result;
            }          
        }

        public List<string> GetCNPJsCompanyTest()
        {
            // Lists CNPJs of test records that are not canceled.
            return context.CompanyContractEmissions.Where(i => i.CompanyTest && i.Canceled == false).Select(i => i.CompanyCnpj).ToList();
        }

		/// <summary>
		/// Exceptions from the company lookup or the sync are caught and written to the console,
		/// and an error text is appended to message, so the caller always gets a string back.
		/// </summary>
		private string SyncVindi(string cnpj)
		{
			var message = string.Empty;
			try
			{
				VindiService.SyncCompanyWithVindi(CompanyService.GetCompanyByCNPJorCPF(cnpj).CompanyID, out message);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				message += " Erro ao sincronizar empresa no Vindi. Por favor entrar na empresa e sincronizar manualmente.";
			}
			return message;
		}

		/// <summary>
		/// Resolves the customer service on each call; the supervisor report calls this once per
		/// row.
		/// </summary>
		private String UserName(int userId)
        {
            var customerService = Infrastructure.IoC.Resolve<Users.ICustomerService>();
            return customerService.GetCustomerByID(userId).Name;
        }
    }

}
