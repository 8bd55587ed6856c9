/*
 * Queries and maintains company implantation records through an Entity Framework context, and
 * builds listings and a report from them. Each listing starts from the same eligible-company
 * filter: not cancelled, active, billing managed on console, representative 11 or none, and
 * registered no earlier than the setting minimum. That filter runs in the database. The result is
 * then materialized and left-joined in memory with addresses and implantation rows, before the
 * status, date and support filters are applied and display strings are projected. Customer names
 * and settings come from services resolved from IoC on each access. The save methods load a
 * company's record, change it and call SaveChanges on the shared context, turning any exception
 * into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;
using System.Data.Entity;
using Logic.Users;
using System.Web;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Report.Implantation;

namespace Logic.CompanyImplantation
{
    public class CompanyImplantionService : ICompanyImplantionService
    {
        /// <summary>
        /// Single context shared by every query and save here; the save methods rely on it tracking
        /// the entities they load so that SaveChanges writes their changes.
        /// </summary>
        private readonly CofreEntities context;

        /// <summary>
        /// Takes the context from the caller; this class neither creates nor disposes it.
        /// </summary>
        public CompanyImplantionService(CofreEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Resolved from the IoC container on every access rather than injected, so each use,
        /// including each read of MinDateTimeLimit, calls IoC.Resolve.
        /// </summary>
        public ISettingService SettingService
        {
            get
            {
                return IoC.Resolve<ISettingService>();
            }
        }

        public ICompanyService CompanyService
        {
            get
            {
                return IoC.Resolve<ICompanyService>();
            }
        }

        /// <summary>
        /// Used for per-row name lookups in the projections, so a listing with N supported rows
        /// makes N customer lookups.
        /// </summary>
        public ICustomerService CustomerService
        {
            get
            {
                return IoC.Resolve<ICustomerService>();
            }
        }

        /// <summary>
        /// Parses the CentralImplantation.DateMinimum setting with Convert.ToDateTime, which
        /// follows the current culture; every access re-reads the setting, and an unparsable value
        /// throws FormatException.
        /// </summary>
        private DateTime MinDateTimeLimit
        {
            get
            {
                return Convert.ToDateTime(SettingService.GetSettingValue("CentralImplantation.DateMinimum"));
            }
        }
        public List<Data.CompanyImplantation> GetAllCompanyImplantation()
        {
            return null;
        }
        /// <summary>
        /// FirstOrDefault gives null when the company has no implantation row; if several exist, no
        /// ordering fixes which one is returned.
        /// </summary>
        public Data.CompanyImplantation GetCompanyImplantion(int companyId)
        {
            return context.CompanyImplantations.FirstOrDefault(i => i.CompanyID == companyId);
        }

        /// <summary>
        /// Works in three stages: company filters run in the database, the joins run in memory, and
        /// the implantation filters then act on the joined rows. For status and suportId, 0 means
        /// no filter while null selects rows without a value, so callers pass 0 to mean any.
        /// </summary>
        public IEnumerable<object> GetCompanyImplantationSelectCompany(string cnpj, string razaoSocial, string salesEmail, int? status,int? suportId, DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateAgendStart, DateTime? dateAgendEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd)
        {
            // A null or earlier start fails the lifted > comparison and is replaced by the setting
            // minimum, so the start is never null past this line and the register-start filter
            // below always applies.
            dateRegisterStart = dateRegisterStart > MinDateTimeLimit ? dateRegisterStart : MinDateTimeLimit;
            // Eligibility shared by every listing, count and report here; changing it in one place
            // alone makes those figures disagree.
            var companiesQuery = context.Companies.Where(i => !i.Cancelled && i.Active && (i.CompanyRepresentId == 11 || i.CompanyRepresentId == null) && i.BillingManagedOnConsole);

            if (!string.IsNullOrEmpty(cnpj))
            {
                companiesQuery = companiesQuery.Where(i => i.CNPJorCPF == cnpj);
            }
            if (!string.IsNullOrEmpty(razaoSocial))
            {
                // Matches the text as a substring of either the social name or the fantasy name.
                companiesQuery = companiesQuery.Where(i => i.SocialName.Contains(razaoSocial) || i.FantasyName.Contains(razaoSocial));
            }

            if (!string.IsNullOrEmpty(salesEmail))
            {
                companiesQuery = companiesQuery.Where(i => i.SalesManEmail.Contains(salesEmail));
            }
            if (dateRegisterStart.HasValue) {
                companiesQuery = companiesQuery.Where(i => i.RegistrationDate >= dateRegisterStart);
            }
            if (dateRegisterEnd.HasValue)
            {
                companiesQuery = companiesQuery.Where(i => i.RegistrationDate <= dateRegisterEnd);
            }
                

            // ToList ends the database query here; the joins that follow are LINQ to Objects over
            // the Addresses and CompanyImplantations sets, which are enumerated in full. Each
            // company yields one row per address per implantation row. DefaultIfEmpty keeps
            // companies with neither, giving a null imp or addr.
            var result = from comp in companiesQuery.ToList()
                         join addrTemp in context.Addresses on comp.CompanyID equals addrTemp.CompanyID into addressJoin
                         join implant in context.CompanyImplantations on comp.CompanyID equals implant.CompanyID into implantJoin
                         from imp in implantJoin.DefaultIfEmpty()
                         from addr in addressJoin.DefaultIfEmpty()
                         select new { comp, imp, addr };

            // Status 10 also keeps companies with no implantation row, so no record and status 10
            // count as one state. Example: a null status gives null != 0 as true, so the else
            // branch keeps rows whose imp?.Status is null, that is companies without a record.
            if (status == 10)
            {
                result = result.Where(i => i?.imp == null || i?.imp?.Status == 10);
            }
            else if(status != 0)
            {
                result = result.Where(i => (i == null && status == null) || (i?.imp?.Status == status));
            }

            // Once a scheduling bound is given, rows without an implantation row or without a
            // scheduling date are dropped.
            if (dateAgendStart.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateScheduling == null || dateAgendStart == null) ? false : i?.imp?.DateScheduling >= dateAgendStart)));
            }
            if (dateAgendEnd.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateScheduling == null || dateAgendEnd == null ) ? false : i?.imp?.DateScheduling <= dateAgendEnd )));
            }
            // Same rule for conclusion dates: a bound excludes rows whose DateConclusion is null.
            if (dateConclusionStart.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateConclusion == null || dateConclusionStart == null) ? false : i?.imp?.DateConclusion >= dateConclusionStart)));
            }
            if (dateConclusionEnd.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateConclusion == null || dateConclusionEnd == null) ? false : i?.imp?.DateConclusion <= dateConclusionEnd)));
            }
            // suportId 0 skips this filter; null keeps rows without an implantation row or without
            // a support, because null == null is true for the lifted comparison.
            if (suportId != 0)
            {
                result = result.Where(i => (i == null && suportId == null) || (i?.imp?.SuportID == suportId));
            }
            

            // Status 0, a missing record and any code other than 20, 30 or 40 all show "-"; a null
            // imp passes null to ReturnStatusName, which falls to the default. The raw Scheduling
            // and Registration values are kept only for ordering, and OrderBy on a nullable date
            // puts rows without a scheduling date first.
            return result.ToList().Select(all => new
            {
                CompanyId = all.comp.CompanyID,
                CompanyName = all.comp.SocialName,
                CompanyCNPJorCPF = all.comp.CNPJorCPF,
                StatusName = (all.imp?.Status == 0 ? "-" : ReturnStatusName(all.imp?.Status.ToString())),
                NameSuport = (all.imp?.SuportID == null ? "-" : ReturnNameSuport(all.imp?.SuportID)),
                RegistrationDate = String.Format("{0:dd/MM/yyyy HH:mm}", all.comp.RegistrationDate),
                SchedulingDate = (all.imp?.DateScheduling == null ? "-" : String.Format("{0:dd/MM/yyyy HH:mm}", all.imp?.DateScheduling)),
                ConclusionDate = (all.imp?.DateConclusion == null ? "-" : String.Format("{0:dd/MM/yyyy HH:mm}", all.imp?.DateConclusion)),
                Scheduling = all.imp?.DateScheduling,
                Registration = all.comp.RegistrationDate,
                State = all.addr?.State,
                City = all.addr?.City
            }).OrderBy(i => i?.Scheduling).ThenBy(c => c?.Registration).ToList();
        }


        /// <summary>
        /// Applies the same filters, joins and projection as GetCompanyImplantationSelectCompany
        /// with the same parameters, so a change to one listing must be made to both for the export
        /// to match the screen.
        /// </summary>
        public IEnumerable<object> GetCompanyImplantationSelectCompanyExcelExport(string cnpj, string razaoSocial, string salesEmail, int? status, int? suportId, DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateAgendStart, DateTime? dateAgendEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd)
        {
            dateRegisterStart = dateRegisterStart > MinDateTimeLimit ? dateRegisterStart : MinDateTimeLimit;
            var companiesQuery = context.Companies.Where(i => !i.Cancelled && i.Active && (i.CompanyRepresentId == 11 || i.CompanyRepresentId == null) && i.BillingManagedOnConsole);

            if (!string.IsNullOrEmpty(cnpj))
            {
                companiesQuery = companiesQuery.Where(i => i.CNPJorCPF == cnpj);
            }
            if (!string.IsNullOrEmpty(razaoSocial))
            {
                companiesQuery = companiesQuery.Where(i => i.SocialName.Contains(razaoSocial) || i.FantasyName.Contains(razaoSocial));
            }

            if (!string.IsNullOrEmpty(salesEmail))
            {
                companiesQuery = companiesQuery.Where(i => i.SalesManEmail.Contains(salesEmail));
            }
            if (dateRegisterStart.HasValue)
            {
                companiesQuery = companiesQuery.Where(i => i.RegistrationDate >= dateRegisterStart);
            }
            if (dateRegisterEnd.HasValue)
            {
                companiesQuery = companiesQuery.Where(i => i.RegistrationDate <= dateRegisterEnd);
            }


            var result = from comp in companiesQuery.ToList()
                         join addrTemp in context.Addresses on comp.CompanyID equals addrTemp.CompanyID into addressJoin
                         join implant in context.CompanyImplantations on comp.CompanyID equals implant.CompanyID into implantJoin
                         from imp in implantJoin.DefaultIfEmpty()
                         from addr in addressJoin.DefaultIfEmpty()
                         select new { comp, imp, addr };

            if (status == 10)
            {
                result = result.Where(i => i?.imp == null || i?.imp?.Status == 10);
            }
            else if (status != 0)
            {
                result = result.Where(i => (i == null && status == null) || (i?.imp?.Status == status));
            }

            if (dateAgendStart.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateScheduling == null || dateAgendStart == null) ? false : i?.imp?.DateScheduling >= dateAgendStart)));
            }
            if (dateAgendEnd.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateScheduling == null || dateAgendEnd == null) ? false : i?.imp?.DateScheduling <= dateAgendEnd)));
            }
            if (dateConclusionStart.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateConclusion == null || dateConclusionStart == null) ? false : i?.imp?.DateConclusion >= dateConclusionStart)));
            }
            if (dateConclusionEnd.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateConclusion == null || dateConclusionEnd == null) ? false : i?.imp?.DateConclusion <= dateConclusionEnd)));
            }
            if (suportId != 0)
            {
                result = result.Where(i => (i == null && suportId == null) || (i?.imp?.SuportID == suportId));
            }


            return result.ToList().Select(all => new
            {
                CompanyId = all.comp.CompanyID,
                CompanyName = all.comp.SocialName,
                CompanyCNPJorCPF = all.comp.CNPJorCPF,
                StatusName = (all.imp?.Status == 0 ? "-" : ReturnStatusName(all.imp?.Status.ToString())),
                NameSuport = (all.imp?.SuportID == null ? "-" : ReturnNameSuport(all.imp?.SuportID)),
                RegistrationDate = String.Format("{0:dd/MM/yyyy HH:mm}", all.comp.RegistrationDate),
                SchedulingDate = (all.imp?.DateScheduling == null ? "-" : String.Format("{0:dd/MM/yyyy HH:mm}", all.imp?.DateScheduling)),
                ConclusionDate = (all.imp?.DateConclusion == null ? "-" : String.Format("{0:dd/MM/yyyy HH:mm}", all.imp?.DateConclusion)),
                Scheduling = all.imp?.DateScheduling,
                Registration = all.comp.RegistrationDate,
                State = all.addr?.State,
                City = all.addr?.City
            }).OrderBy(i => i?.Scheduling).ThenBy(c => c?.Registration).ToList();
        }

        /// <summary>
        /// Lists only completed implantations, filtered by the supervisor's rating of the salesman
        /// instead of by implantation status.
        /// </summary>
        public IEnumerable<object> GetCompanyImplantationSelectCompanyBySalesMan(string cnpj, int? status, int salesId, DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd, int currentCustomer)
        {
            dateRegisterStart = dateRegisterStart > MinDateTimeLimit ? dateRegisterStart : MinDateTimeLimit;
            var companiesQuery = context.Companies.Where(i => !i.Cancelled && i.Active && (i.CompanyRepresentId == 11 || i.CompanyRepresentId == null) && i.BillingManagedOnConsole);

            if (!string.IsNullOrEmpty(cnpj))
            {
                companiesQuery = companiesQuery.Where(i => i.CNPJorCPF == cnpj);
            }
            

            // salesId 0 means all salesmen; otherwise SalesManEmail must equal that customer's
            // Email exactly, unlike the substring match of the other listings.
            if (salesId != 0)
            {
                var customerCurrent = CustomerService.GetCustomerByID(salesId);
                var emailSales = customerCurrent.Email;
                companiesQuery = companiesQuery.Where(i => i.SalesManEmail == emailSales);
            }

            // No HasValue check is needed here, since the clamp above always sets a start.
            companiesQuery = companiesQuery.Where(i => i.RegistrationDate >= dateRegisterStart);
            if (dateRegisterEnd.HasValue)
            {
                companiesQuery = companiesQuery.Where(i => i.RegistrationDate <= dateRegisterEnd);
            }


            var result = from comp in companiesQuery.ToList()
                         join addrTemp in context.Addresses on comp.CompanyID equals addrTemp.CompanyID into addressJoin
                         join implant in context.CompanyImplantations on comp.CompanyID equals implant.CompanyID into implantJoin
                         from imp in implantJoin.DefaultIfEmpty()
                         from addr in addressJoin.DefaultIfEmpty()
                         select new { comp, imp, addr };

            // Rows without an implantation row fail this test because null == Completed is false,
            // so only companies with a completed record remain.
            result = result.Where(i => i?.imp?.Status == (int)EnumStatusImplantation.Completed);
            // status is compared with RatingSupervisorImplantation, the value written by the two
            // SalesMan rating methods; 0 skips the filter and null keeps unrated rows.
            if (status != 0)
            {
                result = result.Where(i => (i == null && status == null) || (i?.imp?.RatingSupervisorImplantation == status));
            }

            if (dateConclusionStart.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateConclusion == null || dateConclusionStart == null) ? false : i?.imp?.DateConclusion >= dateConclusionStart)));
            }
            if (dateConclusionEnd.HasValue)
            {
                result = result.Where(i => (i == null ? false : ((i?.imp?.DateConclusion == null || dateConclusionEnd == null) ? false : i?.imp?.DateConclusion <= dateConclusionEnd)));
            }

            // SalesManEmail shows the customer name for that email if one exists, the email itself
            // otherwise, and "-" when empty. The ordering compares the formatted dd/MM/yyyy HH:mm
            // text, not the dates, so the day of month is the leading key.
            return result.ToList()
                .Select(all => new {
                                    CompanyId = all.comp.CompanyID,
                                    CompanyName = all.comp.SocialName,
                                    CompanyCNPJorCPF = all.comp.CNPJorCPF,
                                    SalesManEmail = (!string.IsNullOrEmpty(all.comp.SalesManEmail) ? ReturnNameSalesMan(all.comp.SalesManEmail) : "-"),
                                    NameSuport = (all.imp?.SuportID == null ? "-" : ReturnNameSuport(all.imp?.SuportID)),
                                    RegistrationDate = String.Format("{0:dd/MM/yyyy HH:mm}", all.comp.RegistrationDate),
                                    ConclusionDate = (all.imp?.DateConclusion == null ? "-" : String.Format("{0:dd/MM/yyyy HH:mm}", all.imp?.DateConclusion)),
                                    StatusEvaluate = ReturnStatusSalesMan(all.imp?.RatingSupervisorImplantation)
                                })
                .OrderBy(i => i.ConclusionDate).ThenBy(c => c.RegistrationDate).ToList();
        }

        /// <summary>
        /// Inserts or updates a company's implantation row and returns whether SaveChanges
        /// succeeded; any exception, from the lookup or the save, is swallowed and gives false.
        /// </summary>
        public bool SaveUpdateImplantation(int companyId, int status, int? suportId, DateTime? dateScheduling, DateTime? dateConclusion, string commentScheduling, string commentImplantation, int? salesRating, string customersId)
        {
            try
            {
                var implant = context.CompanyImplantations.FirstOrDefault(i => i.CompanyID == companyId);
                var inserting = implant == null;
                if (inserting)
                {
                    implant = new Data.CompanyImplantation();
                }
                // These fields are overwritten on every call, so passing null for a date or rating
                // clears the stored value.
                implant.Status = status;
                implant.DateScheduling = dateScheduling;
                // New comment text goes before the stored text with no separator, so the field
                // builds up newest first; on insert the stored text is null and only the new text
                // remains.
                implant.CommentScheduling = commentScheduling + implant.CommentScheduling;
                implant.CommentImplantation = commentImplantation + implant.CommentImplantation;
                implant.RatingSupportSalesman = salesRating;
                implant.DateConclusion = dateConclusion;
                implant.CompanyID = companyId;
                implant.ImplantationCustomerIds = customersId;
                // suportId 0 keeps the current support, while null is not 0 and clears it.
                if (suportId != 0)
                {
                    implant.SuportID = suportId;
                }
                // Only a new entity is added; a loaded one is already tracked by the context.
                if (inserting)
                {
                    context.CompanyImplantations.Add(implant);
                }

                context.SaveChanges();
                return true;
            }
            catch
            {
                
            }
            return false;
        }

        /// <summary>
        /// Stores the supervisor's rating of the salesman and prepends the new comment to the
        /// stored one, in the same way as SaveUpdateImplantation.
        /// </summary>
        public bool SaveUpdateSalesManImplantationRating(int companyId, int statusRating, string commentSalesMan)
        {
            try
            {
                var implant = context.CompanyImplantations.FirstOrDefault(i => i.CompanyID == companyId);
                // A company without an implantation row is skipped silently, yet SaveChanges still
                // runs and the method returns true.
                if (implant != null)
                {
                    implant.RatingSupervisorImplantation = statusRating;
                    implant.CommentSupervisorImplantaion = commentSalesMan + implant.CommentSupervisorImplantaion;
                }

                context.SaveChanges();
                return true;
            }
            catch
            {

            }
            return false;
        }

         /// <summary>
         /// Same as SaveUpdateSalesManImplantationRating, except that the comment replaces the
         /// stored one instead of being prepended.
         /// </summary>
         public bool SaveSalesManImplantationRating(int companyId, int statusRating, string commentSalesMan)
        {
            try
            {
                var implant = context.CompanyImplantations.FirstOrDefault(i => i.CompanyID == companyId);
                if (implant != null)
                {
                    implant.RatingSupervisorImplantation = statusRating;
                    implant.CommentSupervisorImplantaion = commentSalesMan;
                }

                context.SaveChanges();
                return true;
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Counts eligible companies registered in the window that have no implantation row at all;
        /// unlike the listings, rows with status 0 or 10 are not counted.
        /// </summary>
        public int CountImplantationNotStatus(DateTime? dateStart, DateTime? dateEnd)
        {
            // A missing start, or one before the setting minimum, becomes the minimum; a missing
            // or too-early end becomes the current time. So an end before the minimum gives a
            // window from the minimum to now, not an empty one.
            if (dateStart < MinDateTimeLimit || dateStart == null)
            {
                dateStart = MinDateTimeLimit;
            }
            if (dateEnd < MinDateTimeLimit || dateEnd == null)
            {
                dateEnd = DateTime.Now;
            }

            // Kept as a query rather than a list, so Contains becomes part of the same database
            // query as the count and the ids are never loaded.
            var listResult = context.CompanyImplantations.Select(i => i.CompanyID);
            return context.Companies.Count(i => !i.Cancelled && i.Active && (i.CompanyRepresentId == 11 || i.CompanyRepresentId == null) && i.BillingManagedOnConsole && i.RegistrationDate >= dateStart && i.RegistrationDate <= dateEnd && !listResult.Contains(i.CompanyID));
        }

        /// <summary>
        /// Returns a deferred query of completed, concluded implantations whose SendEmail is false;
        /// nothing runs until it is enumerated, and this method does not change SendEmail.
        /// </summary>
        public IQueryable<Data.CompanyImplantation> GetCompanyImplantionsNotSendMail()
        {
            return context.CompanyImplantations.Where(c =>
                c.Status == (int)EnumStatusImplantation.Completed &&
                c.SendEmail == false &&
                c.DateConclusion != null);
        }

        /// <summary>
        /// Appends the encrypted email, URL-encoded so it can sit in the link, to the base text
        /// read from settings.
        /// </summary>
        public string LinkReviewImplantation(string email)
        {
            var link = SettingService.GetSettingValue("CenrtalImplantation.LinkEvaluation");
            var encryption = new Encryption();
            return link + HttpUtility.UrlEncode(encryption.Encrypt(email));
        }

        /// <summary>
        /// Takes the status as text, so callers pass Status.ToString(); null, "10" and unknown
        /// codes all give "-".
        /// </summary>
        private string ReturnStatusName(string status)
        {
            switch (status)
            {
                case "20":
                    return "Pendente";
                case "30":
                    return "Agendado";
                case "40":
                    return "Finalizado";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Looks up the customer by id on every call; a null id converts to 0.
        /// </summary>
        private string ReturnNameSuport(int? customerId)
        {
            return CustomerService.GetCustomerByID(Convert.ToInt32(customerId)).Name;
        }

        /// <summary>
        /// Falls back to the email itself when no customer has that address.
        /// </summary>
        private string ReturnNameSalesMan(string email)
        {
            var customer = CustomerService.GetCustomerByEmail(email);
            if (customer == null)
            {
                return email;
            }

            return customer.Name;
        }

        /// <summary>
        /// Reads a comma-separated list of customer ids from a per-customer setting key and returns
        /// the emails of the customers that exist. For example, "3,,7" looks up 3 and 7 and skips
        /// the empty entry; a non-numeric entry makes Convert.ToInt32 throw.
        /// </summary>
        private List<string> SalesSupervisorPersons(int currentCustomer)
        {
            var persons = SettingService.GetSettingValue($"Contract.SalesMan.Persons.{currentCustomer}", String.Empty).Split(',');

            var customersEmail = new List<string>();
            foreach (var item in persons)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    var customer = CustomerService.GetCustomerByID(Convert.ToInt32(item));
                    if (customer != null)
                    {
                        customersEmail.Add(customer.Email);
                    }
                }
            }

            return customersEmail;
        }

        /// <summary>
        /// Null and 0 both mean unrated; values outside the three enum members also show "-".
        /// </summary>
        private string ReturnStatusSalesMan(int? ratingSupportSalesman)
        {
            if (ratingSupportSalesman == null || ratingSupportSalesman == 0)
            {
                return "-";
            }
            switch ((EnumEvaluateSalesMan)ratingSupportSalesman.Value)
            {
                case EnumEvaluateSalesMan.Bad:
                    return "Ruim";
                case EnumEvaluateSalesMan.Good:
                    return "Bom";
                case EnumEvaluateSalesMan.Neutral:
                    return "Neutro";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Totals of the implantation centre over the eligible companies registered in the window (start raised to
        /// the setting minimum) and, for finished ones, concluded in the window: counts per status, mean days from
        /// registration to conclusion, the customers' evaluations (0-10: good 9-10, neutral 7-8, bad 0-6), the
        /// supervisors' salesman ratings, and per support person and per conclusion day.
        /// </summary>
        public ImplantationReportObj CompanyImplantationReport(DateTime? dateRegisterStart, DateTime? dateRegisterEnd, DateTime? dateConclusionStart, DateTime? dateConclusionEnd)
        {
            // Same clamp as in the listings, so the register window always has a start.
            dateRegisterStart = dateRegisterStart > MinDateTimeLimit ? dateRegisterStart : MinDateTimeLimit;
            var companiesQuery = context.Companies.Where(i => !i.Cancelled && i.Active && (i.CompanyRepresentId == 11 || i.CompanyRepresentId == null) && i.BillingManagedOnConsole && i.RegistrationDate >= dateRegisterStart);
            if (dateRegisterEnd.HasValue)
            {
                companiesQuery = companiesQuery.Where(i => i.RegistrationDate <= dateRegisterEnd);
            }

            // Same in-memory left join as the listings but without addresses, so each company
            // appears once per implantation row, or once with a null imp when it has none.
            var rows = (from comp in companiesQuery.ToList()
                        join implant in context.CompanyImplantations on comp.CompanyID equals implant.CompanyID into implantJoin
                        from imp in implantJoin.DefaultIfEmpty()
                        select new { comp, imp }).ToList();
            // Only the completed set is narrowed by the conclusion window; the scheduled, pending
            // and no-status counts ignore it.
            var completed = rows.Where(i => i.imp?.Status == (int)EnumStatusImplantation.Completed && i.imp.DateConclusion != null
                && (dateConclusionStart == null || i.imp.DateConclusion >= dateConclusionStart)
                && (dateConclusionEnd == null || i.imp.DateConclusion <= dateConclusionEnd)).ToList();

            // Evaluations are loaded for every company in the register window, not only the
            // completed ones.
            var companyIds = rows.Select(i => i.comp.CompanyID).ToList();
            var evaluations = context.ImplantationEvaluations.Where(i => companyIds.Contains(i.CompanyID)).ToList();
            // The salesman percentages come from RatingSupportSalesman, the field
            // SaveUpdateImplantation fills from salesRating, over every row that has a value.
            var salesManRatings = rows.Where(i => i.imp?.RatingSupportSalesman != null).Select(i => i.imp.RatingSupportSalesman.Value).ToList();
            // Share of part in total with up to two decimals, and 0 when total is 0; for example,
            // 3 of 8 gives "37.5".
            string Percent(int part, int total) => String.Format("{0:0.##}", total == 0 ? 0 : part * 100.0 / total);
            // Groups rows by assigned support; rows without a support are left out of every
            // per-support figure.
            var supports = rows.Where(i => i.imp?.SuportID != null).GroupBy(i => i.imp.SuportID.Value).ToList();

            // Averages fall back to 0 for empty sets and show one decimal, so a mean of 12.24 days
            // from registration to conclusion gives "12.2". The per-support dictionaries are keyed
            // by the name from ReturnNameSuport, looked up again for each dictionary. Two supports
            // with the same name make ToDictionary throw ArgumentException.
            return new ImplantationReportObj
            {
                TotalImplantationCompleted = completed.Count.ToString(),
                TotalImplantationScheduled = rows.Count(i => i.imp?.Status == (int)EnumStatusImplantation.Scheduled).ToString(),
                TotalImplantationPendent = rows.Count(i => i.imp?.Status == (int)EnumStatusImplantation.Pending).ToString(),
                TotalImplantationWithouStatus = rows.Count(i => i.imp == null || i.imp.Status == 0 || i.imp.Status == 10).ToString(),
                AverageTimeRegisterToImplantation = String.Format("{0:0.#}", completed.Count == 0 ? 0 : completed.Average(i => (i.imp.DateConclusion.Value - i.comp.RegistrationDate).TotalDays)),
                AvegareImplantationScoreByCustomers = String.Format("{0:0.#}", evaluations.Count == 0 ? 0 : evaluations.Average(i => i.RatingImplantation)),
                PercentImplationGood = Percent(evaluations.Count(i => i.RatingImplantation >= 9), evaluations.Count),
                PercentImplationNeutral = Percent(evaluations.Count(i => i.RatingImplantation == 7 || i.RatingImplantation == 8), evaluations.Count),
                PercentImplationBad = Percent(evaluations.Count(i => i.RatingImplantation <= 6), evaluations.Count),
                PercentSalesManGood = Percent(salesManRatings.Count(i => i == (int)EnumEvaluateSalesMan.Good), salesManRatings.Count),
                PercentSalesManNeutral = Percent(salesManRatings.Count(i => i == (int)EnumEvaluateSalesMan.Neutral), salesManRatings.Count),
                PercentSalesManBad = Percent(salesManRatings.Count(i => i == (int)EnumEvaluateSalesMan.Bad), salesManRatings.Count),
                DicSuportNameSuportId = supports.ToDictionary(i => ReturnNameSuport(i.Key), i => i.Key),
                DicSuportNameAndNumberScheduled = supports.ToDictionary(i => ReturnNameSuport(i.Key), i => i.Count(r => r.imp.Status == (int)EnumStatusImplantation.Scheduled)),
                DicSuportNameAndNumberCompleted = supports.ToDictionary(i => ReturnNameSuport(i.Key), i => completed.Count(r => r.imp.SuportID == i.Key)),
                DicSuportNameAndMediaRating = supports.ToDictionary(i => ReturnNameSuport(i.Key), i =>
                {
                    // Collects the support ratings of every evaluated company in this support's
                    // group, whatever its implantation status.
                    var ratings = evaluations.Where(e => i.Any(r => r.comp.CompanyID == e.CompanyID)).Select(e => e.RatingSuportImplantation).ToList();
                    // Math.Round rounds halves to even, so ratings of 8 and 9 average 8.5 and give
                    // 8.
                    return ratings.Count == 0 ? 0 : (int)Math.Round(ratings.Average());
                }),
                DicTotalImplantationDayaDay = completed.GroupBy(i => i.imp.DateConclusion.Value.Date).OrderBy(i => i.Key)
                    .ToDictionary(i => String.Format("{0:dd/MM/yyyy}", i.Key), i => i.Count())
            };
        }
    }
}
