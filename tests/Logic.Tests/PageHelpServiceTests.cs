/*
 * Saves a page help record, finds it from page URLs, updates it, deletes it, and checks that each
 * step reports success or failure; only the database is set up, not the full environment.
 */
using System;
using System.Linq;
using Logic.Data;
using Logic.PageHelper;
using Xunit;

namespace Logic.Tests
{
    public class PageHelpServiceTests
    {
        [SkippableFact]
        public void PageHelpIsSavedFoundByUrlUpdatedAndDeleted()
        {
            LogicDatabase.Ensure();
            var service = new PageHelpService(new CofreEntities());
            var help = new PageHelp { Url = "console/Billing/Invoices.aspx", Title = "Invoices", Body = "b", Active = true, CreatedOn = DateTime.Now };
            Assert.True(service.SavePageHelp(help));

            // A full URL with scheme, host and query string finds the record saved with the
            // relative path.
            Assert.Equal("Invoices", service.GetPageHelpByUrl("https://host/console/Billing/Invoices.aspx?id=3").Title);
            // A different host with only "Invoices" finds the same record.
            Assert.Equal("Invoices", service.GetPageHelpByUrl("http://other/Invoices").Title);

            help.Title = "Bills";
            Assert.True(service.UpdatePageHelp(help));
            // A new context reads the title from the database, not from the tracked entity.
            Assert.Equal("Bills", new PageHelpService(new CofreEntities()).GetPageHelpById(help.PageHelpId).Title);

            Assert.True(service.DeletePageHelp(help.PageHelpId));
            Assert.Null(service.GetPageHelpById(help.PageHelpId));
            Assert.DoesNotContain(service.GetListPageHelp().ToList(), i => i.PageHelpId == help.PageHelpId);
            // Updating an id that does not exist returns false.
            Assert.False(service.UpdatePageHelp(new PageHelp { PageHelpId = -1 }));
        }
    }
}
