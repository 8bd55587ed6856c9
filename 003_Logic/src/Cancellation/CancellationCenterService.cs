/*
 * Reads and writes company cancellation records through an Entity Framework context passed in at
 * construction and shared by every call. Saving merges into the company's existing record, or
 * inserts the given object if there is none, and reports failure through its return value and out
 * text instead of throwing. Listing joins cancellations with companies, narrows them by optional
 * filters, and sorts by last update. It then adds each company's NF-e plan value in memory and
 * returns their total through an out parameter.
 */
using System;
using System.Linq;
using Logic.Data;
using Logic.Utils;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Data.Entity.Infrastructure;

namespace Logic.Cancellation
{
    public class CancellationCenterService : ICancellationCenterService
    {
        CofreEntities context = null;
        public CancellationCenterService(CofreEntities Context)
        {
            context = Context;
        }

        public CompanyCancellation GetCompanyCanceledByID(Int32 companyId)
        {
            return context.CompanyCancellations.FirstOrDefault(i => i.CompanyID == companyId);
        }

        public bool SaveOrUpdateCompanyCancellation(CompanyCancellation obj, out String comments)
        {
            try
            {
                // At most one record per company is merged; if several exist, only the first one
                // found is updated.
                CompanyCancellation objAux = context.CompanyCancellations.FirstOrDefault(i => i.CompanyID == obj.CompanyID);
                if (objAux != null)
                {
                    // The new observation is appended with no separator, so "A" followed by "B" is
                    // stored as "AB"; a null part adds nothing.
                    objAux.ObsReasonCancelled = String.Format("{0}{1}", objAux.ObsReasonCancelled, obj.ObsReasonCancelled);
                    // Only a merged record gets a new timestamp; an inserted object keeps whatever
                    // LastUpdated it arrived with.
                    objAux.LastUpdated = DateTime.Now;
                    objAux.ReasonCancelled = obj.ReasonCancelled;
                    objAux.Status = obj.Status;
                    objAux.CancellationContact = obj.CancellationContact;
                }
                else
                    objAux = obj;
                comments = objAux.ObsReasonCancelled;
                // AddOrUpdate matches on the entity key, so the merged record is updated and a new
                // object is inserted.
                context.CompanyCancellations.AddOrUpdate(objAux);
                context.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // Any exception, including one from SaveChanges, ends here with this fixed text
                // instead of the observation.
                comments = "erro";
                return false;
            }
        }

        public IEnumerable<object> ListCompany(ReportCompanyCanceled report, out decimal sumNfeSubscription)
        {
            var query = context.CompanyCancellations.Join(context.Companies, can => can.CompanyID, comp => comp.CompanyID, (can, comp) => new { can, comp });

            // Each filter applies only when given; the dates are dd/MM/yyyy texts and both bounds are inclusive days.
            if (report.CompanyId != 0)
                query = query.Where(i => i.comp.CompanyID == report.CompanyId);
            if (!string.IsNullOrEmpty(report.Cnpj))
            {
                var cnpj = report.Cnpj.EnsureNumericOnly();
                // Containment matching lets a partial number find every company whose document
                // includes it.
                query = query.Where(i => i.comp.CNPJorCPF.Contains(cnpj));
            }
            if (!string.IsNullOrEmpty(report.Name))
                query = query.Where(i => i.comp.SocialName.Contains(report.Name) || i.comp.FantasyName.Contains(report.Name));
            if (!string.IsNullOrEmpty(report.EmailSalesMan))
                query = query.Where(i => i.comp.SalesManEmail.Contains(report.EmailSalesMan));
            int status;
            // An empty or non-numeric status leaves the status filter off.
            if (int.TryParse(report.Status, out status))
                query = query.Where(i => i.can.Status == status);
            if (!string.IsNullOrEmpty(report.Reason))
                query = query.Where(i => i.can.ReasonCancelled == report.Reason);

            var requestStart = Common.DateConverter(report.DateRequestStart);
            // Adding one day and comparing with "<" makes the end day whole: an end of day D
            // becomes midnight of D+1, so a cancellation at 23:59 on D still matches.
            var requestEnd = Common.DateConverter(report.DateRequestEnd)?.AddDays(1);
            var refreshStart = Common.DateConverter(report.DateRefreshStart);
            var refreshEnd = Common.DateConverter(report.DateRefreshEnd)?.AddDays(1);
            if (requestStart != null)
                query = query.Where(i => i.comp.CancelledDate >= requestStart);
            if (requestEnd != null)
                query = query.Where(i => i.comp.CancelledDate < requestEnd);
            if (refreshStart != null)
                query = query.Where(i => i.can.LastUpdated >= refreshStart);
            if (refreshEnd != null)
                query = query.Where(i => i.can.LastUpdated < refreshEnd);

            // The query runs here, and everything after this works on the loaded rows in memory.
            var rows = query.OrderByDescending(i => i.can.LastUpdated).ToList();

            // The NF-e subscription of each listed company is the value of its contract's NF-e plan (none: 0).
            var companyIds = rows.Select(i => i.comp.CompanyID).ToList();
            // The ID list becomes a single IN query, which loads the plans for all listed
            // companies at once.
            var nfeValues = context.CompanyContractPlans.Where(p => companyIds.Contains(p.CompanyID))
                .Join(context.NfePlans, p => p.NfePlanID, n => n.NfePlanID, (p, n) => new { p.CompanyID, n.Value }).ToList();

            var result = rows.Select(all => new
            {
                CompanyId = all.comp.CompanyID,
                CompanyName = all.comp.SocialName,
                CompanyCNPJorCPF = all.comp.CNPJorCPF,
                SalesManEmail = all.comp.SalesManEmail,
                Status = all.can.Status,
                Reason = all.can.ReasonCancelled,
                Obs = all.can.ObsReasonCancelled,
                Contact = all.can.CancellationContact,
                CancelledDate = (all.comp.CancelledDate == null ? "-" : String.Format("{0:dd/MM/yyyy HH:mm}", all.comp.CancelledDate)),
                LastUpdated = String.Format("{0:dd/MM/yyyy HH:mm}", all.can.LastUpdated),
                NfeSubscription = nfeValues.Where(n => n.CompanyID == all.comp.CompanyID).Select(n => n.Value).FirstOrDefault()
            }).ToList();

            // An empty result gives a sum of 0.
            sumNfeSubscription = result.Sum(i => i.NfeSubscription);
            return result;
        }
    }
}
