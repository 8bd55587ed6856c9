using System;
using System.Linq;
using Logic.Data;
using System.Data.Entity.Migrations;
using System.Data.Entity.Infrastructure;
using Logic.Utilities;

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
            // Returns null when the company has no cancellation row.
            return context.CompanyCancellations.FirstOrDefault(i => i.CompanyID == companyId);
        }

        public bool SaveOrUpdateCompanyCancellation(CompanyCancellation obj, out String comments)
        {
            try
            {
                CompanyCancellation objAux = context.CompanyCancellations.FirstOrDefault(i => i.CompanyID == obj.CompanyID);
                if (objAux != null)
                {
                    // Old and new notes are joined with no separator, so "a" then "b" is stored as
                    // "ab"; a null on either side adds nothing.
                    objAux.ObsReasonCancelled = String.Format("{0}{1}", objAux.ObsReasonCancelled, obj.ObsReasonCancelled);
                    objAux.LastUpdated = DateTime.Now;
                    objAux.ReasonCancelled = obj.ReasonCancelled;
                    objAux.Status = obj.Status;
                    objAux.CancellationContact = obj.CancellationContact;
                }
                else
                    objAux = obj;
                comments = objAux.ObsReasonCancelled;
                // When no row exists for the company, the passed object itself is stored;
                // otherwise the merged tracked row is saved.
                context.CompanyCancellations.AddOrUpdate(objAux);
                context.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                // Callers receive this fixed text instead of the notes whenever the lookup, merge
                // or save throws.
                comments = "erro";
                return false;
            }
        }
    }
}
