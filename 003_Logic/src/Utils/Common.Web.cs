/*
 * Helpers for ASP.NET pages that read and rewrite query strings, turn an encrypted token in the
 * URL into an auth cookie, gate pages on the current customer, and forward data through an
 * auto-submitting form. Each helper works on the ambient HttpContext or the response it is given.
 * The access checks resolve the setting and customer services through IoC on every call and share
 * one pattern: no customer sends the browser to the configured login URL with a ReturnUrl, a
 * qualifying customer gets true, and anyone else is redirected.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Users;

namespace Logic.Utils
{
    public class CommonWeb
    {
        public static string QueryString(string query)
        {
            return QueryString(query, null);
        }

        /// <summary>
        /// Any failure reading the request, such as there being no current HttpContext, falls back
        /// to defaultVal. An empty value counts as missing, so ?q= also yields defaultVal.
        /// </summary>
        public static string QueryString(string query, string defaultVal)
        {
            try
            {
                var result = HttpContext.Current.Request.QueryString[query];
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
            }
            return defaultVal;
        }

        public static string AddQueryStringByKey(string url, string key, string value)
        {
            try
            {
                var uri = new Uri(url);
                var querysBuilder = HttpUtility.ParseQueryString(uri.Query);
                // Add appends rather than replaces, so a key that is already present keeps its old
                // value and gains a second one.
                querysBuilder.Add(key, value);

                // GetLeftPart(Path) keeps the scheme, host, port and path but drops the query and
                // fragment, so any #fragment is lost from the result.
                var path = uri.GetLeftPart(UriPartial.Path);
                return querysBuilder.Count > 0 ? string.Format("{0}?{1}", path, querysBuilder) : path;
            }
            catch (Exception)
            {
                // A relative or unparseable url is returned unchanged.
                return url;
            }
        }

        public static string RemoveQueryStringByKey(string url, string key)
        {
            // There is no catch here, so a relative or malformed url throws UriFormatException to
            // the caller.
            var uri = new Uri(url);
            var querysBuilder = HttpUtility.ParseQueryString(uri.Query);
            querysBuilder.Remove(key);

            var path = uri.GetLeftPart(UriPartial.Path);
            // Removing the only parameter leaves Count at zero, so the bare path is returned
            // without a trailing '?'.
            return querysBuilder.Count > 0 ? string.Format("{0}?{1}", path, querysBuilder) : path;
        }

        private static string AuthTokenKey
        {
            get { return "token"; }
        }
        private static string AuthToken
        {
            get { return QueryString(AuthTokenKey); }
        }

        /// <summary>
        /// When the token parameter is present, its decrypted value becomes the auth cookie for one
        /// day, and the browser is redirected to the same URL without the token.
        /// </summary>
        public static void LoggingInFromAuth(HttpContext context)
        {
            if (!string.IsNullOrEmpty(AuthToken))
            {
                try
                {
                    string payload = new Encryption().Decrypt(AuthToken);

                    HttpCookie userCookie = context.Response.Cookies["COFRE.AUTH"];
                    userCookie.Name = "COFRE.AUTH";
                    userCookie.Value = payload;
                    userCookie.Expires = DateTime.Now.AddDays(1);

                    // Redirect with false avoids an immediate abort, and CompleteRequest skips the
                    // rest of the pipeline. End then stops the handler, and the
                    // ThreadAbortException it raises is rethrown below rather than turned into a
                    // 404.
                    context.Response.Redirect(RemoveQueryStringByKey(context.Request.Url.AbsoluteUri, AuthTokenKey), false);
                    context.ApplicationInstance.CompleteRequest();
                    context.Response.End();


                }
                catch (System.Threading.ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a token that does not decrypt, is reported as
                    // 404.
                    throw new HttpException(404, "Not Found");
                }
            }
        }

        public static Customer UserIsLoggedIn(HttpResponse response, string returnUrl)
        {
            var authUrlLogin = IoC.Resolve<ISettingService>().GetSettingValue("Console.Link.Auth.Login");
            var customer = IoC.Resolve<ICustomerService>().GetCurrentCustomer();
            if (customer == null)
            {
                // The one-argument Redirect ends the response, so callers normally never receive
                // the null return.
                response.Redirect(string.Format("{0}?ReturnUrl={1}", authUrlLogin, returnUrl));
            }
            return customer;
        }
        public static bool MasterAdminAccess(HttpResponse response, string returnUrl, bool spedMasterControl = false)
        {
            var authUrlLogin = IoC.Resolve<ISettingService>().GetSettingValue("Console.Link.Auth.Login");
            var customer = IoC.Resolve<ICustomerService>().GetCurrentCustomer();
            if (customer == null)
            {
                response.Redirect(string.Format("{0}?ReturnUrl={1}", authUrlLogin, returnUrl));
                return false;
            }
            if (customer.CustomerID == 18)
            {
                return true;
            }

            // The setting is a comma-separated list of customer IDs compared as exact strings
            // without trimming, so "5, 7" would not match 7. spedMasterControl selects which list
            // is read.
            var list = IoC.Resolve<ISettingService>().GetSettingValue(spedMasterControl ? "CofreMaster.SpedControl" : "IxvetecMaster.LoginsAccess")
                .Split(',');
            var customers = list.FirstOrDefault(i => i == customer.CustomerID.ToString());
            if (!string.IsNullOrEmpty(customers))
            {
                return true;
            }

            response.Redirect(string.Format("{0}?ReturnUrl={1}", authUrlLogin, returnUrl));
            return false;
        }

        public static bool IsIxvetecMember(HttpResponse response, string returnUrl)
        {
            var authUrlLogin = IoC.Resolve<ISettingService>().GetSettingValue("Console.Link.Auth.Login");
            var consoleURLHome = IoC.Resolve<ISettingService>().GetSettingValue("Console.Link.Home");
            var customer = IoC.Resolve<ICustomerService>().GetCurrentCustomer();
            if (customer == null)
            {
                response.Redirect(string.Format("{0}?ReturnUrl={1}", authUrlLogin, returnUrl));
                return false;
            }
            if (customer.CompanyID == 11) //11:IXVETEC
            {
                return true;
            }

            // Logged-in customers of any other company go to the console home page instead of the
            // login page.
            response.Redirect(string.Format("{0}", consoleURLHome));
            return false;
        }

        public static void RedirectWithData(NameValueCollection data, string url)
        {
            var httpResponse = HttpContext.Current.Response;
            // Clear discards anything already buffered, so the page contains only the form.
            httpResponse.Clear();

            StringBuilder strForm = new StringBuilder();
            strForm.Append("<html>");
            // The form submits itself on load, sending the browser to url as a POST that carries
            // each key/value pair as an attribute-encoded hidden field.
            strForm.AppendFormat(@"<body onload='document.forms[""form""].submit()'>");
            strForm.AppendFormat(@"<form name='form' action='{0}' method='post'>", HttpUtility.HtmlAttributeEncode(url));

            foreach (string key in data)
            {
                strForm.AppendFormat("<input type='hidden' name='{0}' value='{1}' />", HttpUtility.HtmlAttributeEncode(key), HttpUtility.HtmlAttributeEncode(data[key]));
            }
            strForm.Append("</form></body></html>");
            httpResponse.Write(strForm.ToString());
            // End stops any further page output once the form is written.
            httpResponse.End();
        }
    }
}
