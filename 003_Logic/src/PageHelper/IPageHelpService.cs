/*
 * Declares storage for PageHelp entries, found by id or by page URL; save, update and delete
 * return a bool.
 */
using System.Linq;
using Logic.Data;

namespace Logic.PageHelper
{
    public interface IPageHelpService
    {
        IQueryable<PageHelp> GetListPageHelp();
        PageHelp GetPageHelpById(int idHelper);
        PageHelp GetPageHelpByUrl(string url);
        bool SavePageHelp(Data.PageHelp pageHelp);
        bool DeletePageHelp(int pageHelpId);
        bool UpdatePageHelp(Data.PageHelp pageHelp);
    }
}
