/*
 * Stores and summarizes implantation evaluations. Each customer may submit one evaluation with a
 * comment and two ratings. The statistics methods load every RatingImplantation value to count
 * ratings 0 to 10 and to compute the mean, and customers are looked up through the customer
 * service resolved from IoC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;

namespace Logic.CompanyImplantation
{
    public class ImplantationEvaluationService : IImplantationEvaluationService
    {
        //Serviços
        public Setting.ISettingService SettingService { get { return Infrastructure.IoC.Resolve<Setting.ISettingService>(); } }
        public Users.ICompanyService CompanyService { get { return Infrastructure.IoC.Resolve<Users.ICompanyService>(); } }
        public Users.ICustomerService CustomerService { get { return Infrastructure.IoC.Resolve<Users.ICustomerService>(); } }

        private readonly CofreEntities context;


        public ImplantationEvaluationService(CofreEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Reads the setting and converts it on each access; Convert.ToDateTime throws if the
        /// stored text is not a valid date.
        /// </summary>
        private DateTime MinDateTimeLimit { get { return Convert.ToDateTime(SettingService.GetSettingValue("CentralImplantation.DateMinimum")); } }

        /// <summary>
        /// An unknown email returns false without querying evaluations.
        /// </summary>
        public bool ExistComment(string email)
        {
            var customer = CustomerService.GetCustomerByEmail(email);
            if (customer != null) 
                return context.ImplantationEvaluations.Any(i => i.CustomerID == customer.CustomerID);
            return false;
        }

        public ImplantationEvaluation GetImplantationEvaluantion(int customerId)
        {
            return context.ImplantationEvaluations.FirstOrDefault(i => i.CustomerID == customerId);
        }

        public List<ImplantationEvaluation> GetListImplantationEvaluationsByCompany(int companyId)
        {
            return context.ImplantationEvaluations.Where(i => i.CompanyID == companyId).ToList();
        }

        /// <summary>
        /// Allows one evaluation per customer: if one already exists, the method returns false and
        /// changes nothing. Any exception while saving also returns false, so false does not say
        /// which case occurred. DateSchelduling is set to the local current time.
        /// </summary>
        public bool SaveEvaluationImplantation(int customerId,int companyId,string comment,int ratingImplantation,int ratingSupportImplantation)
        {
            try
            {
                var obj = context.ImplantationEvaluations.FirstOrDefault(i => i.CustomerID == customerId);
                if (obj != null)
                {
                    return false;
                }
                obj = new ImplantationEvaluation
                {
                    CustomerID = customerId,
                    CompanyID = companyId,
                    DateSchelduling = DateTime.Now,
                    CommentImplantation = comment,
                    RatingImplantation = ratingImplantation,
                    RatingSuportImplantation = ratingSupportImplantation
                };
                context.ImplantationEvaluations.Add(obj);
                context.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 11 counts where the index is the rating. Example: ratings 10, 10 and 7 give 1 at
        /// index 7, 2 at index 10 and 0 elsewhere. Ratings outside 0 to 10 are not counted.
        /// </summary>
        public List<int> NumberEvaluationImplantation()
        {
            List<int> countsByRating = new List<int>();
            var data = context.ImplantationEvaluations.Select(i => i.RatingImplantation).ToList();
            for (int x = 0; x <= 10; x++)
            {
                countsByRating.Add(data.Count(y => y == x));
            }
            return countsByRating;
        }

        /// <summary>
        /// An empty table returns 0 instead of dividing by zero. The double cast keeps the
        /// fraction, so ratings 7 and 8 give 7.5 rather than 7.
        /// </summary>
        public double MedioGeneralImplantation()
        {
            var data = context.ImplantationEvaluations.Select(i => i.RatingImplantation).ToList();
            if (data.Count == 0)
            {
                return 0;
            }
            return (double)data.Sum()/data.Count;
        }

        private int MediaEvaluationSupport(int rating)
        {
            var countAll = context.ImplantationEvaluations.Count(i => i.RatingImplantation == rating);
            var listWhere = context.ImplantationEvaluations.Where(i => i.RatingImplantation == rating);
            return 0;
        }
    }

   
}
