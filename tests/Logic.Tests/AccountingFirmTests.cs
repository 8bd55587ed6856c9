/*
 * Runs an accounting firm's referral flow through IAccountingFirmService, one call per simulated
 * web request. Call gives each request its own HttpContext and sends the cookie kept from earlier
 * calls. It keeps any cookie the call sets, so the firm id saved by one request reaches the
 * request that registers the client. The test creates the firm and the client directly in the
 * database first, and ends with one call made outside any request.
 */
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
        /// <summary>
        /// One call as LogicHost runs it: in a request of its own, with the cookie the browser holds; a cookie the call
        /// sets is held for the next request.
        /// </summary>
        private static T Call<T>(ref HttpCookie cookie, Func<IAccountingFirmService, T> call)
        {
            var sent = cookie;
            HttpCookie set = null;
            var result = LogicEnvironment.InNewRequest(() =>
            {
                // Each request gets a fresh context, so the service sees only the cookie added
                // here, as if a browser sent it.
                HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/cadastro", ""), new HttpResponse(TextWriter.Null));
                if (sent != null)
                    HttpContext.Current.Request.Cookies.Add(sent);
                var value = call(IoC.Resolve<IAccountingFirmService>());
                // Only the first cookie the response sets is kept. When none is set, the cookie
                // from earlier calls stays in place.
                set = HttpContext.Current.Response.Cookies.AllKeys.Select(name => HttpContext.Current.Response.Cookies[name]).FirstOrDefault();
                return value;
            });
            // The new HttpCookie copies only the name and value, and that is all the next request
            // receives.
            cookie = set == null ? cookie : new HttpCookie(set.Name, set.Value);
            return result;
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
            // The returned query string carries the firm's id in URL-encoded form.
            Assert.Equal("%3fcofreacc%3d" + firm.CompanyID, Call(ref cookie, s => s.SettingAccountingFirmQueryString(firm.CompanyID)));
            Assert.True(Call(ref cookie, s => s.SaveAccountingCookie(firm.CompanyID.ToString())));
            // No firm id is passed here. The test expects the firm to come from the cookie saved
            // by the previous call.
            Call(ref cookie, s => { s.RegisterClientInAccountingFirm(client.CompanyID, 3); return 0; });
            Assert.Equal(new[] { client.CompanyID }, Call(ref cookie, s => s.GetAccountingClients(true, firm.CompanyID)).Select(i => i.CompanyID));
            Assert.True(Call(ref cookie, s => s.VerifyIfClientBelongsToAccounting(client, firm.CompanyID)));
            // The firm has no accounting firm of its own, so this check is false.
            Assert.False(Call(ref cookie, s => s.VerifyIfClientBelongsToAnyAccounting(firm)));

            // Outside a request there is no cookie to save.
            Assert.False(IoC.Resolve<IAccountingFirmService>().SaveAccountingCookie(firm.CompanyID.ToString()));
        }
    }
}
