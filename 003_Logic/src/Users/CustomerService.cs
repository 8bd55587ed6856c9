/*
 * Manages customers of companies: creation and invitation, sign-in by password, token or encrypted
 * e-mail, soft deletion, roles, devices, access restrictions and session GUIDs. A sign-in writes a
 * SessionGUID row, and the current customer is later found from that GUID. GetCurrentCustomer goes
 * through a short cache of the customer id, while CurrentCustomerForStatic reads the row directly;
 * either way the customer must still be active and not deleted. Most writes save at once through
 * the shared CofreEntities, and error text for callers is read from settings into the status out
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using Logic.Cache;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Message;
using Logic.Setting;
using Logic.Utils;

namespace Logic.Users
{
    /// <summary>
    /// Customers (the users of a company), their sessions, devices and restrictions. The current customer is the
    /// one of the session named by the COFRE.AUTH cookie in a web request; outside one, the session the host set with
    /// SetCurrentCustomer.
    /// </summary>
    public class CustomerService : ICustomerService
    {
        private const string AuthCookieName = "COFRE.AUTH";
        /// <summary>
        /// Static, so outside web requests one session is shared by every instance and thread of
        /// the process until it is changed.
        /// </summary>
        private static Guid? hostSession;
        private readonly CofreEntities context;

        public CustomerService(CofreEntities Context)
        {
            context = Context;
        }

        private static ISettingService SettingService => IoC.Resolve<ISettingService>();

        private static Guid? CurrentSessionGuid
        {
            get
            {
                // Outside a web request the host session stands; inside one only the cookie
                // counts, and a missing or unparsable value means nobody is signed in.
                if (HttpContext.Current == null)
                    return hostSession;

                Guid guid;
                var cookie = HttpContext.Current.Request.Cookies[AuthCookieName];
                return cookie != null && Guid.TryParse(cookie.Value, out guid) ? guid : (Guid?)null;
            }
        }

        /// <summary>
        /// Every customer query loads the Company along with it, which is what GetCustomerCompany
        /// reads.
        /// </summary>
        private IQueryable<Customer> Customers => context.Customers.Include(i => i.Company);

        public Customer GetCurrentCustomer()
        {
            var guid = CurrentSessionGuid;
            // Uses the cached customer id, so the session row is not reread while the entry lasts;
            // RefreshCurrentCustomer evicts it.
            return guid == null ? null : GetCustomerBySessionGUIDCache(guid.Value);
        }

        public Customer CurrentCustomerForStatic()
        {
            var guid = CurrentSessionGuid;
            // Reads the session row on every call, with no cache.
            return guid == null ? null : GetCustomerBySessionGUID(guid.Value);
        }

        public Customer GetCustomerByCPF(string CPF)
        {
            CPF = CPF.EnsureNumericOnly();
            return Customers.FirstOrDefault(i => i.CPF == CPF && !i.Deleted);
        }

        public Customer GetCustomerBySessionGUID(Guid guid)
        {
            var session = GetCustomerSession(guid);
            // Both steps must match: a session whose customer is deactivated or deleted yields
            // null.
            return session == null ? null : Customers.FirstOrDefault(i => i.CustomerID == session.CustomerID && i.Active && !i.Deleted);
        }

        /// <summary>
        /// The session's customer id is kept three minutes in the cache; the customer is read from the database.
        /// </summary>
        public Customer GetCustomerBySessionGUIDCache(Guid guid)
        {
            string key = "Customer.Session." + guid;
            // The cached value is a boxed int, so as int? reads it back; an absent entry gives
            // null and triggers a database read.
            var customerId = CofreStaticCache.Get(key) as int?;
            if (customerId == null)
            {
                customerId = GetCustomerSession(guid)?.CustomerID;
                if (customerId == null)
                    return null;
                // Only ids that were found are cached, so an unknown GUID is looked up again on
                // every call.
                CofreStaticCache.Max(key, customerId, null, DateTime.UtcNow.AddMinutes(3));
            }
            return Customers.FirstOrDefault(i => i.CustomerID == customerId && i.Active && !i.Deleted);
        }

        public bool LoginCustomer(string email, string password)
        {
            var customer = CheckPassword(email, password);
            // A failed password check creates no session; otherwise a fresh GUID becomes the
            // current session.
            return customer != null && SetCurrentCustomer(Guid.NewGuid(), customer.CustomerID);
        }

        public bool LoginCustomerWebService(string email, string password, out string sessionGuid, out Customer cus)
        {
            cus = CheckPassword(email, password);
            // Unlike LoginCustomer, this sets no cookie or host session; the caller carries the
            // returned GUID.
            sessionGuid = cus == null ? null : NewSession(cus.CustomerID).ToString();
            return cus != null;
        }

        /// <summary>
        /// The payroll module signs in with the e-mail and the e-mail encrypted by IEncryption.
        /// </summary>
        public bool LoginCustomerWebServiceEldeRen(string email, string emailEncrypt, out string sessionGuid, out Customer cus)
        {
            cus = null;
            sessionGuid = null;
            try
            {
                // Any decryption failure, such as text that is not Base64, counts as a failed
                // sign-in.
                if (IoC.Resolve<IEncryption>().Decrypt(emailEncrypt) != email)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            // After the e-mail match, the customer need only exist undeleted and be active.
            cus = GetCustomerByEmail(email);
            if (cus == null || !cus.Active)
                return false;
            sessionGuid = NewSession(cus.CustomerID).ToString();
            return true;
        }

        /// <summary>
        /// Creates the administrator of the company of an approved contract: its director, with every module.
        /// </summary>
        public bool CreateCustomerByContractEmissionCNPJ(string cnpj)
        {
            cnpj = cnpj.EnsureNumericOnly();
            var contract = context.CompanyContractEmissions.FirstOrDefault(i => i.CompanyCnpj == cnpj && !i.Canceled);
            var company = context.Companies.FirstOrDefault(i => i.CNPJorCPF == cnpj);
            // Refuses when there is no open contract, no company with that number, or a live
            // customer already holding the director's e-mail, so a second call creates nothing.
            if (contract == null || company == null || Customers.Any(i => i.Email == contract.DirectorEmail && !i.Deleted))
                return false;

            // No password is set, so CheckPassword refuses this customer until ChangePassword
            // gives one; a fresh recovery token is stored with it.
            SaveCustomer(new Customer
            {
                CompanyID = company.CompanyID, Name = contract.DirectorName, Email = contract.DirectorEmail, Phone = contract.DirectorPhone,
                IsAdmin = true, Active = true, CanAccessCofre = true, CanAccessNfe = true, CanAccessFolha = true, CanAccessEmissor = true,
                CanAccessSped = true, RoleID = 3, PasswordRecoveryToken = Guid.NewGuid().ToString("N"), DateOfBirth = DateTime.Today
            });
            return true;
        }

        public Customer GetCustomerByEmail(string email)
        {
            return Customers.FirstOrDefault(i => i.Email == email && !i.Deleted);
        }

        public IQueryable<Customer> GetCustomersByEmailLike(string emailOrCpf)
        {
            var cpf = emailOrCpf.EnsureNumericOnly();
            // Text with no digits skips the CPF test, so a plain e-mail fragment does not match
            // every CPF through an empty Contains.
            return Customers.Where(i => !i.Deleted && (i.Email.Contains(emailOrCpf) || (cpf != "" && i.CPF.Contains(cpf))));
        }

        public IQueryable<Customer> GetCustomersByEmail(string emailOrCpf)
        {
            var cpf = emailOrCpf.EnsureNumericOnly();
            return Customers.Where(i => !i.Deleted && (i.Email == emailOrCpf || i.CPF == cpf));
        }

        public Customer GetCustomerByID(int customerID)
        {
            return Customers.FirstOrDefault(i => i.CustomerID == customerID);
        }

        public List<Customer> GetCustomersInCompany(int companyID)
        {
            return GetCustomersInCompany(companyID, false);
        }

        public List<Customer> GetCustomersInCompany(int companyID, bool deletedCus)
        {
            return Customers.Where(i => i.CompanyID == companyID && (deletedCus || !i.Deleted)).OrderBy(i => i.Name).ToList();
        }

        public Role GetCustomerRole(int customerID)
        {
            var customer = GetCustomerByID(customerID);
            // The role is looked up by the customer's RoleID; an unknown customer yields null.
            return customer == null ? null : context.Roles.FirstOrDefault(i => i.RoleID == customer.RoleID);
        }

        public List<Role> GetAllRoles()
        {
            return context.Roles.OrderBy(i => i.RoleID).ToList();
        }

        public Company GetCustomerCompany(int customerId)
        {
            return GetCustomerByID(customerId)?.Company;
        }

        public void EditCustomer(Customer customer)
        {
            // A detached customer is attached as Modified, so every column is written from the
            // object; a tracked one saves only its changed fields.
            if (context.Entry(customer).State == EntityState.Detached)
                context.Entry(customer).State = EntityState.Modified;
            context.SaveChanges();
        }

        public void GetExistCustomerByEmailOrCPF(string email, string cpf, ref bool exist)
        {
            cpf = cpf.EnsureNumericOnly();
            // Any live customer with the e-mail, or with the CPF when digits were given, counts;
            // deleted ones never do, so their e-mail can be reused.
            exist = context.Customers.Any(i => !i.Deleted && (i.Email == email || (cpf != "" && i.CPF == cpf)));
        }

        public Customer SaveCustomer(Customer customer)
        {
            // CreatedOn is always stamped here, overwriting any value already on the object.
            customer.CreatedOn = DateTime.Now;
            context.Customers.Add(customer);
            context.SaveChanges();
            return customer;
        }

        public Customer SaveCustomer(string name, string cpf, string phone, string cellPhone1, string cellPhone2, string email, string password, DateTime dateOfBirth, bool isAdmin, int companyId, int roleId, out string status)
        {
            // Defaults: active, not deleted, not a web-service user, no notes, access to all five
            // modules and no recovery token.
            return SaveCustomer(name, cpf, phone, cellPhone1, cellPhone2, email, password, string.Empty, dateOfBirth, false, isAdmin, true, false,
                companyId, roleId, true, true, true, true, true, null, out status);
        }

        /// <summary>
        /// A customer still to be activated (inactive) with only the e-mail and password given.
        /// </summary>
        public Customer SaveTempCustomer(string name, string cpf, string email, string password, DateTime dateOfBirth, bool isAdmin, int companyID, int roleID, out string status)
        {
            return SaveCustomer(name, cpf, string.Empty, string.Empty, string.Empty, email, password, string.Empty, dateOfBirth, false, isAdmin, false, false,
                companyID, roleID, true, true, true, true, true, Guid.NewGuid().ToString("N"), out status);
        }

        public Customer SaveCustomer(string name, string cpf, string phone, string cellPhone1, string cellPhone2, string email, string password, string obs, DateTime dateOfBirth, bool isWebService, bool isAdmin, bool active, bool deleted, int companyId, int roleId, bool accessCofre, bool accessNfe, bool accessFolha, bool accessEmissor, bool accessSped, string passwordRecoveryToken, out string status)
        {
            // Validation runs before the duplicate check, so a malformed e-mail reports
            // InvalidEmail even when it is also taken.
            if (!preparingCustomer(cpf, email, phone, cellPhone1, cellPhone2, out status))
                return null;

            bool exist = false;
            GetExistCustomerByEmailOrCPF(email, cpf, ref exist);
            if (exist)
            {
                status = SettingService.GetSettingValue("Customer.Error.CustomerExists");
                return null;
            }

            return SaveCustomer(new Customer
            {
                Name = name.TrimAndEnsureMaximumLength(120), CPF = cpf.EnsureNumericOnly(), Phone = phone.EnsureNumericOnly(),
                CellPhone1 = cellPhone1.EnsureNumericOnly(), CellPhone2 = cellPhone2.EnsureNumericOnly(), Email = email.Trim(),
                Password = string.IsNullOrEmpty(password) ? null : IoC.Resolve<IEncryption>().EncodePassword(password), Obs = obs,
                DateOfBirth = dateOfBirth, IsWebService = isWebService, IsAdmin = isAdmin, Active = active, Deleted = deleted,
                CompanyID = companyId, RoleID = roleId, CanAccessCofre = accessCofre, CanAccessNfe = accessNfe, CanAccessFolha = accessFolha,
                CanAccessEmissor = accessEmissor, CanAccessSped = accessSped, PasswordRecoveryToken = passwordRecoveryToken
            });
        }

        /// <summary>
        /// False, with the configured message in status, when the e-mail, the CPF (if given) or a phone (if given) is invalid.
        /// </summary>
        public bool preparingCustomer(string CPF, string email, string phone, string cellPhone1, string CellPhone2, out string status)
        {
            status = string.Empty;
            // Checks run in order and the first failure sets status; an empty status means valid.
            // The CPF and the phones are checked only when they contain digits, so blank ones
            // pass.
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
                status = SettingService.GetSettingValue("Customer.Error.InvalidEmail");
            else if (!string.IsNullOrEmpty(CPF.EnsureNumericOnly()) && string.IsNullOrEmpty(Common.IsValidCPFCNPJ(CPF)))
                status = SettingService.GetSettingValue("Company.Error.InvalidCNPJorCPF");
            else if (new[] { phone, cellPhone1, CellPhone2 }.Any(i => !string.IsNullOrEmpty(i.EnsureNumericOnly()) && string.IsNullOrEmpty(Common.preparePhone(i))))
                status = SettingService.GetSettingValue("Company.Error.InvalidTelefone");
            return status == string.Empty;
        }

        public Customer UpdateCustomer(Customer customer, out string status)
        {
            // Revalidates the fields but runs no duplicate check before saving.
            if (!preparingCustomer(customer.CPF, customer.Email, customer.Phone, customer.CellPhone1, customer.CellPhone2, out status))
                return null;

            EditCustomer(customer);
            return customer;
        }

        public Device SaveDevice(int customerID, string deviceName, bool enabled, out string status)
        {
            return SaveDevice(customerID, deviceName, enabled, DateTime.Now, out status);
        }

        public Device SaveDevice(int customerID, string deviceName, bool enabled, DateTime createdOn, out string status)
        {
            status = string.Empty;
            // Every device gets a new DeviceGuid, the key ChangeDeviceName looks it up by; status
            // is always empty.
            var device = new Device { CustomerID = customerID, DeviceGuid = Guid.NewGuid(), DeviceName = deviceName, Enabled = enabled, CreatedOn = createdOn };
            context.Devices.Add(device);
            context.SaveChanges();
            return device;
        }

        /// <summary>
        /// Marks the customer deleted and inactive, and ends its sessions.
        /// </summary>
        public void DeleteCustomer(int customerID, out string status)
        {
            status = string.Empty;
            var customer = context.Customers.FirstOrDefault(i => i.CustomerID == customerID);
            if (customer == null)
            {
                status = SettingService.GetSettingValue("Customer.Error.CustomerNotFound");
                return;
            }
            // Soft delete: the row stays and the sessions go after the save, and any still-cached
            // session id now leads to no customer because lookups require Active and not Deleted.
            customer.Deleted = true;
            customer.Active = false;
            context.SaveChanges();
            DeleteCustomerSessionGUID(customerID);
        }

        public void DesactivateCustomer(int customerID, out string status)
        {
            status = string.Empty;
            var customer = context.Customers.FirstOrDefault(i => i.CustomerID == customerID);
            if (customer == null)
            {
                status = SettingService.GetSettingValue("Customer.Error.CustomerNotFound");
                return;
            }
            // Sessions are kept, but every session lookup filters on Active, so they resolve to
            // null until the customer is active again.
            customer.Active = false;
            context.SaveChanges();
        }

        public SessionGUID GetCustomerSessionGUID(int customerID)
        {
            // The newest session by CreatedOn, or null when the customer has none.
            return context.SessionGUIDs.Where(i => i.CustomerID == customerID).OrderByDescending(i => i.CreatedOn).FirstOrDefault();
        }

        public SessionGUID GetCustomerSession(Guid guid)
        {
            return context.SessionGUIDs.FirstOrDefault(i => i.GUID == guid);
        }

        public void DeleteCustomerSessionGUID(int customerID)
        {
            context.SessionGUIDs.RemoveRange(context.SessionGUIDs.Where(i => i.CustomerID == customerID).ToList());
            context.SaveChanges();
        }

        public void ChangeRole(int customerID, int newRoleID, out string status)
        {
            status = string.Empty;
            var customer = context.Customers.FirstOrDefault(i => i.CustomerID == customerID);
            // An unknown role also reports CustomerNotFound.
            if (customer == null || !context.Roles.Any(i => i.RoleID == newRoleID))
            {
                status = SettingService.GetSettingValue("Customer.Error.CustomerNotFound");
                return;
            }
            customer.RoleID = newRoleID;
            context.SaveChanges();
        }

        /// <summary>
        /// Starts the session guid for an active customer and makes it the current one: the COFRE.AUTH cookie in a
        /// web request, else the host's session.
        /// </summary>
        public bool SetCurrentCustomer(Guid guid, int customerID)
        {
            if (!context.Customers.Any(i => i.CustomerID == customerID && i.Active && !i.Deleted))
                return false;

            // An existing row for the GUID is reused, so calling twice with one GUID adds only one
            // session.
            if (GetCustomerSession(guid) == null)
            {
                context.SessionGUIDs.Add(new SessionGUID { CustomerID = customerID, GUID = guid, CreatedOn = DateTime.Now });
                context.SaveChanges();
            }

            if (HttpContext.Current == null)
                hostSession = guid;
            else
                HttpContext.Current.Response.Cookies.Add(new HttpCookie(AuthCookieName, guid.ToString()) { Expires = DateTime.Now.AddDays(1) });
            return true;
        }

        public void RefreshCurrentCustomer()
        {
            // Only evicts the cached id, so the next GetCurrentCustomer rereads the session row;
            // the session itself stays.
            var guid = CurrentSessionGuid;
            if (guid != null)
                CofreStaticCache.Remove("Customer.Session." + guid);
        }

        public void RemoveCurrentClientCookie()
        {
            // Signs out this client only: the session row stays in the database, while the cookie
            // is overwritten with an expired one or the host session is cleared.
            RefreshCurrentCustomer();
            if (HttpContext.Current == null)
                hostSession = null;
            else
                HttpContext.Current.Response.Cookies.Add(new HttpCookie(AuthCookieName, string.Empty) { Expires = DateTime.Now.AddDays(-1) });
        }

        public void ChangePassword(string email, string password)
        {
            // The new password is hashed with the web salt, and clearing the token makes
            // VerifyIfUserWasInvited false for this customer; Active is not changed here.
            var customer = context.Customers.FirstOrDefault(i => i.Email == email && !i.Deleted);
            if (customer == null)
                return;

            customer.Password = IoC.Resolve<IEncryption>().EncodePassword(password);
            customer.PasswordRecoveryToken = null;
            context.SaveChanges();
        }

        /// <summary>
        /// Creates the invited customer, inactive until it sets its password through the activation link, and sends
        /// the invitation (UserInvatation for a user of the company, ClientInvitation for a client).
        /// </summary>
        public bool InviteUser(string name, string email, int companyID, string tel, string cpf, out string status, bool userOrClient, out string activationLink)
        {
            activationLink = null;
            status = string.Empty;
            if (VerifyIfUserUsedEmailOtherCompany(email, companyID))
            {
                status = SettingService.GetSettingValue("Customer.Error.CustomerExists");
                return false;
            }

            // An existing customer of this company is reused and invited again with its old token;
            // otherwise an inactive one is created with no password, role 2 and a new token, and
            // status carries any validation error.
            var customer = context.Customers.FirstOrDefault(i => i.Email == email && i.CompanyID == companyID && !i.Deleted)
                ?? SaveCustomer(name, cpf, tel, string.Empty, string.Empty, email, null, string.Empty, DateTime.Today, false, false, false, false,
                    companyID, 2, true, true, true, true, true, Guid.NewGuid().ToString("N"), out status);
            if (customer == null)
                return false;

            // The link is the configured prefix followed by the recovery token.
            activationLink = SettingService.GetSettingValue("Customer.Link.Activation") + customer.PasswordRecoveryToken;
            var tokens = new Dictionary<string, string> { { "%Customer.Name%", name }, { "%Customer.ActivationLink%", activationLink } };
            IoC.Resolve<IMessageService>().SendTemplateEmail(tokens, email, userOrClient ? EnumMessageType.UserInvatation : EnumMessageType.ClientInvitation);
            return true;
        }

        public bool VerifyIfUserWasInvited(string email, int companyID)
        {
            // Invited means not deleted, not yet active and still holding a recovery token.
            return context.Customers.Any(i => i.Email == email && i.CompanyID == companyID && !i.Deleted && !i.Active && i.PasswordRecoveryToken != null);
        }

        public bool VerifyIfUserUsedEmailOtherCompany(string email, int companyID)
        {
            // Any live customer of another company blocks the e-mail; deleted ones do not.
            return context.Customers.Any(i => i.Email == email && i.CompanyID != companyID && !i.Deleted);
        }

        public RestrictAccess GetUserRestrictAccess(int customerId)
        {
            return context.RestrictAccesses.FirstOrDefault(i => i.CustomerID == customerId);
        }

        public RestrictAccess SaveRestrictAccess(int customerId, string restrictCnpj, string filePath)
        {
            // One restriction row per customer: updated in place when present, otherwise added,
            // then saved.
            var restrict = GetUserRestrictAccess(customerId);
            if (restrict == null)
            {
                restrict = new RestrictAccess { CustomerID = customerId };
                context.RestrictAccesses.Add(restrict);
            }
            restrict.RestrictsCNPJs = restrictCnpj;
            restrict.FilePath = filePath;
            context.SaveChanges();
            return restrict;
        }

        public void RemoveRestrictAccess(int customerId)
        {
            // Removes every restriction row of the customer; having none is not an error.
            context.RestrictAccesses.RemoveRange(context.RestrictAccesses.Where(i => i.CustomerID == customerId).ToList());
            context.SaveChanges();
        }

        /// <summary>
        /// The customer of the external sign-in token in the request's "token" query value.
        /// </summary>
        public Customer GettingExternalCurrentCustomer()
        {
            var token = CommonWeb.QueryString("token");
            return string.IsNullOrEmpty(token) ? null : GetCustomerByExternalAuthToken(token);
        }

        public string SaveExternalAuthTokenForCustomer(Customer customer)
        {
            var customerDb = context.Customers.First(i => i.CustomerID == customer.CustomerID);
            // Each call replaces the token, so a previously issued one stops matching.
            customerDb.ExternalAuthToken = Guid.NewGuid().ToString("N");
            context.SaveChanges();
            return customerDb.ExternalAuthToken;
        }

        public Customer GetCustomerByExternalAuthToken(string token)
        {
            return Customers.FirstOrDefault(i => i.ExternalAuthToken == token && i.Active && !i.Deleted);
        }

        /// <summary>
        /// The support customers of the implantation centre: the ids in the CentralImplantation.SupportCustomers setting.
        /// </summary>
        public List<int> GetCustomerImplantationByID()
        {
            int id;
            // Items that do not parse are dropped: "4, x,12" gives [4, 12], and an empty setting
            // gives an empty list.
            return SettingService.GetSettingValue("CentralImplantation.SupportCustomers", string.Empty).Split(',')
                .Where(i => int.TryParse(i.Trim(), out id)).Select(i => int.Parse(i.Trim())).ToList();
        }

        /// <summary>
        /// Customers registered in the year (and month) given; both null counts every customer.
        /// </summary>
        public long CountCustomerReport(int? year, int? month)
        {
            var query = context.Customers.Where(i => !i.Deleted);
            if (year != null)
            {
                // With only a year the range runs from January 1 to the next January 1; with a
                // month as well, that month alone. A month without a year is ignored.
                var start = new DateTime(year.Value, month ?? 1, 1);
                var end = month == null ? start.AddYears(1) : start.AddMonths(1);
                query = query.Where(i => i.CreatedOn >= start && i.CreatedOn < end);
            }
            return query.LongCount();
        }

        public void ChangeDeviceName(Guid guid, string deviceName)
        {
            // An unknown device GUID is ignored.
            var device = context.Devices.FirstOrDefault(i => i.DeviceGuid == guid);
            if (device == null)
                return;

            device.DeviceName = deviceName;
            context.SaveChanges();
        }

        private Customer CheckPassword(string email, string password)
        {
            var customer = GetCustomerByEmail(email);
            // Inactive customers and empty passwords fail before any hashing.
            if (customer == null || !customer.Active || string.IsNullOrEmpty(password))
                return null;
            // Compares the stored hash with the salted web hash, the same form that SaveCustomer
            // and ChangePassword store.
            return customer.Password == IoC.Resolve<IEncryption>().EncodePassword(password) ? customer : null;
        }

        private Guid NewSession(int customerId)
        {
            // A new row per sign-in; the customer's earlier sessions are kept.
            var guid = Guid.NewGuid();
            context.SessionGUIDs.Add(new SessionGUID { CustomerID = customerId, GUID = guid, CreatedOn = DateTime.Now });
            context.SaveChanges();
            return guid;
        }
    }
}
