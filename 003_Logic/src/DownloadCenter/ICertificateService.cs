/*
 * Declares certificate storage per company and customer: save, edit, update, delete by CNPJ,
 * existence checks, counting and listing with or without deleted ones.
 */
using System.Collections.Generic;
using Logic.Data;

namespace Logic.DownloadCenter
{
    public interface ICertificateService
    {
        Certificate SaveCertificate(Certificate cert);
        bool DeleteCertificate(string certificateCNPJ, int customerId);
        Certificate UpdateCertificate(Certificate cert);
        /// <summary>
        /// Overload taking the certificate's fields, including binary text and password, separately
        /// instead of as a Certificate.
        /// </summary>
        Certificate SaveCertificate(int companyId, string certName, string cnpj, string fantasyName, string binaryText, string password, bool active, int registerByCustomer);
        Certificate EditCertificate(int compId, int customerId, string cnpj, string certName, System.DateTime expirationDate, string newCnpj);
        Certificate GetCertificate(int companyId, int certificateId);
        bool CertificateExists(int customerId, string certCNPJ);
        IEnumerable<Certificate> GetCompanyCertificates(int companyId, bool getDeleted);
        int CountCertificatesInCompany(int companyId, bool getDeleted);
        /// <summary>
        /// Pages the result: prodPerPage and currentPage pick the slice, and totalPage returns the
        /// page count.
        /// </summary>
        List<Certificate> ListCertificateChange(int prodPerPage, int currentPage, out int totalPage);
    }
}
