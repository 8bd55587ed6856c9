/*
 * Stores companies' digital certificates in the Certificates table through the CofreEntities
 * context it is given, and saves each change at once with SaveChanges. CNPJs are reduced to digits
 * before storing and before each lookup by CNPJ, so formatted and plain input match. Lookups by
 * CNPJ also filter on the registering customer and skip rows marked Deleted. Deleting sets Deleted
 * and clears Active instead of removing the row, so the listing methods still return deleted rows
 * when getDeleted is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Logic.Data;
using Logic.Infrastructure;
using Logic.Setting;
using Logic.Utils;

namespace Logic.DownloadCenter
{
    /// <summary>
    /// The companies' digital certificates (A1, pfx as Base64 text). Deleting is a soft delete.
    /// </summary>
    public class CertificateService : ICertificateService
    {
        /// <summary>
        /// There is one context per service instance. Every method reads and saves through it, so
        /// the entities it returns stay tracked by it.
        /// </summary>
        private readonly CofreEntities context;

        public CertificateService(CofreEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Stamps CreatedOn with local time and inserts the row as given, without encrypting the
        /// password or cleaning the CNPJ. The returned object carries the id assigned on save.
        /// </summary>
        public Certificate SaveCertificate(Certificate cert)
        {
            cert.CreatedOn = DateTime.Now;
            context.Certificates.Add(cert);
            context.SaveChanges();
            return cert;
        }

        /// <summary>
        /// Deletes the customer's certificate of the CNPJ; false when there is none.
        /// </summary>
        public bool DeleteCertificate(string certificateCNPJ, int customerId)
        {
            // The CNPJ is reduced to digits only, so "12.345.678/0001-90" and "12345678000190"
            // find the same row.
            certificateCNPJ = certificateCNPJ.EnsureNumericOnly();
            // Only the certificate registered by this customer and not yet deleted qualifies, so a
            // second delete of the same certificate returns false.
            var cert = context.Certificates.FirstOrDefault(i => i.CNPJ == certificateCNPJ && i.RegisterByCustomerID == customerId && !i.Deleted);
            if (cert == null)
                return false;

            // This is a soft delete: the row stays, with Deleted set and Active cleared.
            cert.Deleted = true;
            cert.Active = false;
            context.SaveChanges();
            return true;
        }

        public Certificate UpdateCertificate(Certificate cert)
        {
            // A certificate this context does not track is attached as Modified, so every column
            // is written. A tracked one is saved with only the changes EF detected.
            if (context.Entry(cert).State == System.Data.Entity.EntityState.Detached)
                context.Entry(cert).State = System.Data.Entity.EntityState.Modified;
            context.SaveChanges();
            return cert;
        }

        /// <summary>
        /// Stores the certificate with its password encrypted; the expiration date is read from the certificate.
        /// </summary>
        public Certificate SaveCertificate(int companyId, string certName, string cnpj, string fantasyName, string binaryText, string password, bool active, int registerByCustomer)
        {
            // Opens the pfx with the plain password only to read NotAfter. Bad Base64 or a wrong
            // password throws here, before anything is stored.
            var expiration = new X509Certificate2(Convert.FromBase64String(binaryText), password).NotAfter;
            return SaveCertificate(new Certificate
            {
                CompanyID = companyId, Name = certName, CNPJ = cnpj.EnsureNumericOnly(), FantasyName = fantasyName, BinaryText = binaryText,
                Password = IoC.Resolve<IEncryption>().Encrypt(password), Active = active, RegisterByCustomerID = registerByCustomer,
                ExpirationDate = expiration
            });
        }

        public Certificate EditCertificate(int compId, int customerId, string cnpj, string certName, DateTime expirationDate, string newCnpj)
        {
            // The lookup uses the old CNPJ. The stored CNPJ stays the same when newCnpj is null or
            // empty.
            cnpj = cnpj.EnsureNumericOnly();
            var cert = context.Certificates.FirstOrDefault(i => i.CompanyID == compId && i.RegisterByCustomerID == customerId && i.CNPJ == cnpj && !i.Deleted);
            if (cert == null)
                return null;

            cert.Name = certName;
            cert.ExpirationDate = expirationDate;
            cert.CNPJ = string.IsNullOrEmpty(newCnpj) ? cnpj : newCnpj.EnsureNumericOnly();
            context.SaveChanges();
            return cert;
        }

        public Certificate GetCertificate(int companyId, int certificateId)
        {
            // The query matches on company as well as id, so an id that belongs to another company
            // returns null.
            return context.Certificates.FirstOrDefault(i => i.CompanyID == companyId && i.CertificateID == certificateId);
        }

        public bool CertificateExists(int customerId, string certCNPJ)
        {
            certCNPJ = certCNPJ.EnsureNumericOnly();
            return context.Certificates.Any(i => i.RegisterByCustomerID == customerId && i.CNPJ == certCNPJ && !i.Deleted);
        }

        public IEnumerable<Certificate> GetCompanyCertificates(int companyId, bool getDeleted)
        {
            // When getDeleted is true, every row of the company is returned; when false, only rows
            // not deleted. The rows are ordered by ExpirationDate ascending.
            return context.Certificates.Where(i => i.CompanyID == companyId && (getDeleted || !i.Deleted)).OrderBy(i => i.ExpirationDate).ToList();
        }

        public int CountCertificatesInCompany(int companyId, bool getDeleted)
        {
            return context.Certificates.Count(i => i.CompanyID == companyId && (getDeleted || !i.Deleted));
        }

        /// <summary>
        /// Every certificate, the latest registered first, prodPerPage to a page (currentPage from 1).
        /// </summary>
        public List<Certificate> ListCertificateChange(int prodPerPage, int currentPage, out int totalPage)
        {
            // prodPerPage counts as at least 1, so zero does not divide by zero. For example, 25
            // certificates at 10 a page give Ceiling(2.5) = 3 pages.
            totalPage = (int)Math.Ceiling(context.Certificates.Count() / (double)Math.Max(prodPerPage, 1));
            // A currentPage below 1 is treated as page 1. Page 3 at 10 a page skips 20 rows and
            // takes the next 10.
            return context.Certificates.OrderByDescending(i => i.CreatedOn).Skip(Math.Max(currentPage - 1, 0) * prodPerPage).Take(prodPerPage).ToList();
        }
    }
}
