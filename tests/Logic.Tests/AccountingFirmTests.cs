using System;
using System.IO;
using System.Linq;
using System.Web;
using Logic.AccountingFirm;
using Logic.Data;
using Logic.Infrastructure;
using Xunit;

namespace Logic.Tests
{
    public class AccountingFirmTests
    {
        private static HttpContext Request(HttpCookie cookie)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/cadastro", ""), new HttpResponse(TextWriter.Null));
            if (cookie != null)
                context.Request.Cookies.Add(cookie);
            return context;
        }

        [SkippableFact]
        public void ClientComingFromAFirmsLinkIsRegisteredUnderIt()
        {
            LogicEnvironment.Start();
            var db = new CofreEntities();
            var firm = new Company { SocialName = "Contábil Iota", CNPJorCPF = "61000009000105", Active = true, IsAccountingFirm = true, RegistrationDate = DateTime.Now };
            var client = new Company { SocialName = "Kapa Ltda", CNPJorCPF = "61000010000126", Active = true, RegistrationDate = DateTime.Now };
            db.Companies.Add(firm);
            db.Companies.Add(client);
            db.SaveChanges();

            HttpCookie cookie = null;
            LogicEnvironment.InNewRequest(() =>
            {
                HttpContext.Current = Request(null);
                var service = IoC.Resolve<IAccountingFirmService>();
                Assert.Equal("%3fcofreacc%3d" + firm.CompanyID, service.SettingAccountingFirmQueryString(firm.CompanyID));
                Assert.True(service.SaveAccountingCookie(firm.CompanyID.ToString()));
                cookie = HttpContext.Current.Response.Cookies["cofreacc"];
                return 0;
            });
            LogicEnvironment.InNewRequest(() =>
            {
                HttpContext.Current = Request(new HttpCookie(cookie.Name, cookie.Value));
                IoC.Resolve<IAccountingFirmService>().RegisterClientInAccountingFirm(client.CompanyID, 3);
                return 0;
            });

            var firms = IoC.Resolve<IAccountingFirmService>();
            Assert.Equal(new[] { client.CompanyID }, firms.GetAccountingClients(true, firm.CompanyID).Select(i => i.CompanyID));
            Assert.True(firms.VerifyIfClientBelongsToAccounting(client, firm.CompanyID));
            Assert.False(firms.VerifyIfClientBelongsToAnyAccounting(firm));
            Assert.False(firms.SaveAccountingCookie(firm.CompanyID.ToString()));
        }
    }
}
