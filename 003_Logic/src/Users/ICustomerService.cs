/*
 * Declares customer handling: the current customer, lookups by CPF, email, id or session GUID, and
 * login for web and web-service callers. It also covers saving and editing customers, devices,
 * sessions and roles, password changes, invitations, restricted access by CNPJ, and external auth
 * tokens. Many of its write methods report a status string through an out parameter next to their
 * return value.
 */
using System;
using System.Collections.Generic;
using Logic.Data;
using System.Linq;
using System.Security.Principal;

namespace Logic.Users
{
    public interface ICustomerService
    {

        Customer GetCurrentCustomer();

        Customer CurrentCustomerForStatic();

        Customer GetCustomerByCPF(string CPF);
        Customer GetCustomerBySessionGUID(Guid guid);
        /// <summary>
        /// The cached counterpart of GetCustomerBySessionGUID.
        /// </summary>
        Customer GetCustomerBySessionGUIDCache(Guid guid);
        bool LoginCustomer(string email, string password);
        /// <summary>
        /// Returns success as a bool and hands out the session GUID as a string along with the
        /// customer.
        /// </summary>
        bool LoginCustomerWebService(string email, string password, out string sessionGuid, out Customer cus);
        /// <summary>
        /// This login variant takes an email plus an encrypted email in place of a password.
        /// </summary>
        bool LoginCustomerWebServiceEldeRen(string email, string emailEncrypt, out string sessionGuid, out Customer cus);
        bool CreateCustomerByContractEmissionCNPJ(string cnpj);
        Customer GetCustomerByEmail(string email);
        IQueryable<Customer> GetCustomersByEmailLike(string emailOrCpf);
        IQueryable<Customer> GetCustomersByEmail(string emailOrCpf);
        Customer GetCustomerByID(int customerID);
        List<Customer> GetCustomersInCompany(int companyID);
        List<Customer> GetCustomersInCompany(int companyID, bool deletedCus);
        Role GetCustomerRole(int customerID);
        List<Role> GetAllRoles();
        Company GetCustomerCompany(int customerId);

        void EditCustomer(Customer customer);
        /// <summary>
        /// Reports through a ref bool, so the caller must assign exist before the call and read it
        /// afterwards.
        /// </summary>
        void GetExistCustomerByEmailOrCPF(string email, string cpf, ref bool exist);
        Customer SaveCustomer(Customer customer);
        Customer SaveCustomer(string name, string cpf, string phone, string cellPhone1, string cellPhone2, string email, string password, DateTime dateOfBirth, bool isAdmin, int companyId, int roleId, out string status);
        Customer SaveTempCustomer(string name, string cpf, string email, string password, DateTime dateOfBirth, bool isAdmin, int companyID, int roleID, out string status);
        /// <summary>
        /// The widest overload sets the active, deleted and web-service flags, per-module access
        /// for Cofre, NFe, Folha, Emissor and Sped, and a password recovery token in one call.
        /// </summary>
        Customer SaveCustomer(string name, string cpf, string phone, string cellPhone1, string cellPhone2, string email, string password,  string obs, DateTime dateOfBirth, bool isWebService, bool isAdmin, bool active, bool deleted, int companyId, int roleId,  bool accessCofre, bool accessNfe, bool accessFolha, bool accessEmissor, bool accessSped, string passwordRecoveryToken, out string status);

        bool preparingCustomer(string CPF, string email, string phone, string cellPhone1, string CellPhone2, out string status);
        Customer UpdateCustomer(Customer customer, out string status);
        Device SaveDevice(int customerID, string deviceName, bool enabled, out string status);
        Device SaveDevice(int customerID, string deviceName, bool enabled, DateTime createdOn, out string status);
        void DeleteCustomer(int customerID, out string status);
        void DesactivateCustomer(int customerID, out string status);
        SessionGUID GetCustomerSessionGUID(int customerID);
        SessionGUID GetCustomerSession(Guid guid);
        void DeleteCustomerSessionGUID(int customerID);
        void ChangeRole(int customerID, int newRoleID, out string status);

        /// <summary>
        /// Binds a session GUID to a customer id and returns a bool. RefreshCurrentCustomer and
        /// RemoveCurrentClientCookie are the other calls on the current customer.
        /// </summary>
        bool SetCurrentCustomer(Guid guid, int customerID);
        void RefreshCurrentCustomer();

        void RemoveCurrentClientCookie();

        void ChangePassword(string email, string password);
        /// <summary>
        /// Returns success plus a status and an activation link through out parameters. The bool
        /// userOrClient sits between the two outs, so argument order matters.
        /// </summary>
        bool InviteUser(string name, string email, int companyID, string tel, string cpf, out string status, bool userOrClient, out string activationLink);
        bool VerifyIfUserWasInvited(string email, int companyID);
        bool VerifyIfUserUsedEmailOtherCompany(string email, int companyID);


        RestrictAccess GetUserRestrictAccess(int customerId);
        RestrictAccess SaveRestrictAccess(int customerId, string restrictCnpj, string filePath);
        void RemoveRestrictAccess(int customerId);

        /// <summary>
        /// SaveExternalAuthTokenForCustomer returns a token string, and
        /// GetCustomerByExternalAuthToken resolves a token back to its customer.
        /// </summary>
        Customer GettingExternalCurrentCustomer();
        string SaveExternalAuthTokenForCustomer(Customer customer);
        Customer GetCustomerByExternalAuthToken(string token);
        List<int> GetCustomerImplantationByID();
        long CountCustomerReport(int? year, int? month);
        void ChangeDeviceName(Guid guid, string deviceName);
    }
}
