/*
 * Reads and writes page-help records through the shared data context. Reads hide records flagged
 * deleted, and deleting only sets flags rather than removing rows. URL lookup strips the scheme,
 * ".aspx" and the query string, then matches by substring, falling back to the last path segment.
 */
using Logic.Data;
using System.Linq;

namespace Logic.PageHelper
{
    public class PageHelpService : IPageHelpService
    {
        private readonly CofreEntities context;

        public PageHelpService(CofreEntities Context)
        {
            this.context = Context;
        }

        public IQueryable<PageHelp> GetListPageHelp()
        {
            // Only the Deleted flag is filtered, so inactive records are included; the query runs
            // only when the caller enumerates it.
            return context.PageHelps.Where(i => i.Deleted == false);
        }

        public PageHelp GetPageHelpById(int idHelper)
        {
            return context.PageHelps.FirstOrDefault(i => i.PageHelpId == idHelper && i.Deleted == false);
        }

        public PageHelp GetPageHelpByUrl(string url)
        {
            var pageNameCheck = url;
            pageNameCheck = pageNameCheck.Replace("http://", "").Replace("https://", "").Replace(".aspx", "").Split('?').First();

            var pageHelp = context.PageHelps.FirstOrDefault(i => i.Url.Contains(pageNameCheck) && i.Deleted == false && i.Active == true);

            if (pageHelp == null)
            {
                // Fallback: in the example, "Orders" matches any active record whose Url contains
                // that text.
                var strCheck = pageNameCheck.Split('/').Last();
                return context.PageHelps.FirstOrDefault(i => i.Url.Contains(strCheck) && i.Deleted == false && i.Active == true);
            }

            return pageHelp;
        }

        public bool SavePageHelp(PageHelp pageHelp)
        {
            try
            {
                context.PageHelps.Add(pageHelp);
                context.SaveChanges();
                return true;
            }
            catch
            {
                // Any failure on add or save is reported only as false, with no exception detail.
                return false;
            }
        }

        public bool UpdatePageHelp(PageHelp pageHelp)
        {
            // Deleted records are not excluded here, so copying Deleted from the input can restore
            // a soft-deleted record.
            var pageHelpDb = context.PageHelps.FirstOrDefault(i => i.PageHelpId == pageHelp.PageHelpId);

            if (pageHelpDb == null)
            {
                return false;
            }

            pageHelpDb.PageHelpId = pageHelp.PageHelpId;
            pageHelpDb.Active = pageHelp.Active;
            pageHelpDb.Body = pageHelp.Body;
            pageHelpDb.CreatedOn = pageHelp.CreatedOn;
            pageHelpDb.Deleted = pageHelp.Deleted;
            pageHelpDb.OpenStepByStepOnPageLoad = pageHelp.OpenStepByStepOnPageLoad;
            pageHelpDb.StepByStep = pageHelp.StepByStep;
            pageHelpDb.Title = pageHelp.Title;
            pageHelpDb.Url = pageHelp.Url;

            context.SaveChanges();
            return true;
        }

        public bool DeletePageHelp(int pageHelpId)
        {

            try
            {
                // An unknown id still saves and returns true.
                var pg = context.PageHelps.FirstOrDefault(i => i.PageHelpId == pageHelpId);
                if (pg != null)
                {
                    pg.Active = false;
                    pg.Deleted = true;
                }
                context.SaveChanges();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
