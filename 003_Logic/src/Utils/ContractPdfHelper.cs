/*
 * Fills a Word contract template by replacing placeholder tokens with company, plan, address,
 * contact and salesperson data, saves the filled .docx and returns it as bytes. Each
 * PreencherPorReplace overload loads the template, passes it through CreateContractContent, which
 * makes every replacement via ReplacingInWord, and saves the result under the folder in the
 * "saveContractdocx" setting. The .docx is then either converted to PDF by a Word automation
 * instance in ConvertDocXToPdf, or read back unchanged by DocxInStream. CreateContractContent also
 * writes empty strings back into several companyContract fields that were null or empty, so the
 * caller's object changes.
 */
using Logic.Infrastructure;
using Logic.Plan;
using Logic.Users;
using Microsoft.Office.Interop.Word;
using Novacode;
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Logic.Utils
{
    public class ContractPdfHelper
    {
        /// <summary>
        /// Resolved from the IoC container on every access; CreateContractContent uses it to look
        /// up the salesperson's name.
        /// </summary>
        private ICustomerService CustomerService { get { return IoC.Resolve<ICustomerService>(); } }

        private void ReplacingInWord(string tokenToReplace, string replaceWith, ref DocX oDoc)
        {
            // A null value becomes an empty string, so the token is replaced by nothing instead of
            // null being passed to ReplaceText.
            if (replaceWith == null) replaceWith = string.Empty;
            oDoc.ReplaceText(tokenToReplace, replaceWith);
        }

        /// <summary>
        /// Returns the PDF bytes, or null when any step throws, since every exception is swallowed
        /// here.
        /// </summary>
        public byte[] PreencherPorReplace(CompanyContractEmissionObj contract, Data.CompanyContractEmission companyContract, string pathDoc, string headerFile)
        {
            try
            {
                DocX oDoc = DocX.Load(pathDoc);
                var doc = CreateContractContent(oDoc, contract, companyContract);
                // Slashes and colons in the current date-time text become dashes so the stamp is
                // valid inside a file name.
                string nameFile = string.Format("{0} - {1}.docx", headerFile, DateTime.Now.ToString().Replace("/", "-").Replace(":", "-"));
                // The setting is concatenated directly with the name, so it has to end with a path
                // separator.
                string patchSave = ConfigurationManager.AppSettings["saveContractdocx"] + nameFile;
                doc.SaveAs(patchSave);
                return ConvertDocXToPdf(patchSave);
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Unlike the first overload, the file name also carries the CNPJ and salesperson id,
        /// exceptions propagate to the caller, and download stays null whenever false is returned.
        /// </summary>
        public bool PreencherPorReplace(CompanyContractEmissionObj contract, Data.CompanyContractEmission companyContract, string pathDoc, string headerFile, out byte[] download)
        {
            download = null;
            try
            {
                DocX oDoc = DocX.Load(pathDoc);
                var doc = CreateContractContent(oDoc, contract, companyContract);
                string nameFile = string.Format("{0} - {1} - {2} - {3}.docx", headerFile, companyContract.CompanyCnpj, companyContract.CustomerSalesManId, DateTime.Now.ToString().Replace("/", "-").Replace(":", "-"));
                string patchSave = ConfigurationManager.AppSettings["saveContractdocx"] + nameFile;
                doc.SaveAs(patchSave);
                // Any ContractMethod other than "special" yields PDF bytes; "special" yields the
                // filled .docx bytes unconverted.
                if (companyContract.ContractMethod != "special")
                {
                    if (ConvertDocXToPdf(patchSave, out download))
                        return true;
                }
                else
                {
                    if (DocxInStream(patchSave, out download))
                        return true;
                }
                // Reached only when ConvertDocXToPdf returns false, because DocxInStream always
                // returns true.
                return false;
            }
            catch (Exception) { throw; }
        }


        /// <summary>
        /// Converte o contrato .Docx em .PDF
        /// </summary>
        private byte[] ConvertDocXToPdf(string path)
        {
            // Each call starts its own Word instance; the wordQuit flag and the finally block make
            // sure it is quit exactly once on every path.
            Microsoft.Office.Interop.Word.Application oWord;
            oWord = new Microsoft.Office.Interop.Word.Application();
            bool wordQuit = false;
            try
            {
                if (path.ToLower().EndsWith(".docx"))
                {
                    FileInfo oFileInfo = new FileInfo(path);
                    Documents oDocs = oWord.Documents;
                    Microsoft.Office.Interop.Word.Document oDoc = oDocs.Open(oFileInfo.FullName);
                    // The PDF path swaps the docx folder setting for the pdf folder setting and
                    // ".docx" for ".pdf"; with "C:\docx\" and "C:\pdf\", "C:\docx\A.docx" becomes
                    // "C:\pdf\A.pdf". If FullName does not contain the configured folder text
                    // verbatim, the PDF is written beside the .docx.
                    string nomeDocumento = oFileInfo.FullName.Replace(ConfigurationManager.AppSettings["saveContractdocx"], ConfigurationManager.AppSettings["saveContractpdf"]).Replace(".docx", ".pdf");

                    object oMissing = System.Reflection.Missing.Value;
                    object obj = nomeDocumento;
                    object wdFormatPdf = WdSaveFormat.wdFormatPDF;
                    object auxObj = WdCompatibilityMode.wdWord2010;
                    // Saves in PDF format with Word 2010 compatibility mode; the Type.Missing
                    // arguments leave the other optional parameters at their defaults.
                    oDoc.SaveAs2(ref obj, ref wdFormatPdf,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, auxObj);

                    // Closes the document opened above before quitting Word, so no document stays
                    // open in the instance.
                    Microsoft.Office.Interop.Word.Document doc = oWord.ActiveDocument;
                    oMissing = System.Reflection.Missing.Value;
                    auxObj = System.Reflection.Missing.Value;
                    oMissing = System.Reflection.Missing.Value;
                    doc.Close(ref oMissing, ref auxObj, ref oMissing);
                    Microsoft.Office.Interop.Word.Application app = oWord;
                    oMissing = System.Reflection.Missing.Value;
                    oMissing = System.Reflection.Missing.Value;
                    auxObj = System.Reflection.Missing.Value;
                    app.Quit(ref oMissing, ref oMissing, ref auxObj);
                    // Set right after Quit so the finally block does not quit the instance a
                    // second time.
                    wordQuit = true;

                    // The PDF is read only after Word has quit; the MemoryStream copy returns an
                    // array with the same bytes as the file.
                    byte[] bytes = System.IO.File.ReadAllBytes(nomeDocumento);
                    MemoryStream ms = new MemoryStream();
                    ms.Write(bytes, 0, bytes.Length);
                    return ms.ToArray();
                }
                return null;
            }
            finally
            {
                // Word is quit on a failure too, and when the path is no .docx.
                if (!wordQuit)
                {
                    object missing = System.Reflection.Missing.Value;
                    oWord.Quit(ref missing, ref missing, ref missing);
                }
            }
        }

        /// <summary>
        /// Converte o contrato .Docx em .PDF
        /// </summary>
        private bool ConvertDocXToPdf(string path, out byte[] download)
        {
            // Same conversion as the overload above, but reports success through the return value
            // and hands the bytes out through download.
            Microsoft.Office.Interop.Word.Application oWord;
            oWord = new Microsoft.Office.Interop.Word.Application();
            bool wordQuit = false;
            try
            {
                // Assigned first so the out parameter has a value on every path, including the
                // false return for a non-.docx path.
                download = null;
                if (path.ToLower().EndsWith(".docx"))
                {
                    FileInfo oFileInfo = new FileInfo(path);
                    Documents oDocs = oWord.Documents;
                    Microsoft.Office.Interop.Word.Document oDoc = oDocs.Open(oFileInfo.FullName);
                    string nomeDocumento = oFileInfo.FullName.Replace(ConfigurationManager.AppSettings["saveContractdocx"], ConfigurationManager.AppSettings["saveContractpdf"]).Replace(".docx", ".pdf");

                    object oMissing = System.Reflection.Missing.Value;
                    object obj = nomeDocumento;
                    object wdFormatPdf = WdSaveFormat.wdFormatPDF;
                    object auxObj = WdCompatibilityMode.wdWord2010;
                    oDoc.SaveAs2(ref obj, ref wdFormatPdf,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, auxObj);

                    Microsoft.Office.Interop.Word.Document doc = oWord.ActiveDocument;
                    oMissing = System.Reflection.Missing.Value;
                    auxObj = System.Reflection.Missing.Value;
                    oMissing = System.Reflection.Missing.Value;
                    doc.Close(ref oMissing, ref auxObj, ref oMissing);
                    Microsoft.Office.Interop.Word.Application app = oWord;
                    oMissing = System.Reflection.Missing.Value;
                    oMissing = System.Reflection.Missing.Value;
                    auxObj = System.Reflection.Missing.Value;
                    app.Quit(ref oMissing, ref oMissing, ref auxObj);
                    wordQuit = true;

                    byte[] bytes = System.IO.File.ReadAllBytes(nomeDocumento);
                    MemoryStream ms = new MemoryStream();
                    ms.Write(bytes, 0, bytes.Length);
                    download = ms.ToArray();
                    return true;
                }
                return false;
            }
            finally
            {
                // Word is quit on a failure too, and when the path is no .docx.
                if (!wordQuit)
                {
                    object missing = System.Reflection.Missing.Value;
                    oWord.Quit(ref missing, ref missing, ref missing);
                }
            }
        }

        /// <summary>
        /// Lê o contrato .Docx em bytes
        /// </summary>
        private bool DocxInStream(string path, out byte[] download)
        {
            // Reads the saved .docx as it is; a read failure throws rather than returning false.
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            MemoryStream ms = new MemoryStream();
            ms.Write(bytes, 0, bytes.Length);
            download = ms.ToArray();
            return true;
        }


        /// <summary>
        /// Fazer o replace das tags do documento com os valores do contrato
        /// </summary>
        private DocX CreateContractContent(DocX oDoc, CompanyContractEmissionObj contract, Data.CompanyContractEmission companyContract)
        {
            // Tokens are plain text, so a shorter token can match inside a longer one still in the
            // document; the order of the calls below therefore matters.
            ReplacingInWord("Nome1", contract.Company.FantasyName, ref oDoc);
            ReplacingInWord("date", string.Format("{0:dddd, MMMM d, yyyy}", DateTime.Now), ref oDoc);
            ReplacingInWord("day", contract.PaymentRule.PayDay.ToString(), ref oDoc);
            ReplacingInWord("month", contract.PaymentRule.FirstBillingMonth.ToString("MM/yyyy"), ref oDoc);
            ReplacingInWord("Razao1", contract.Company.SocialName, ref oDoc);
            ReplacingInWord("Razao2", contract.Company.SocialName, ref oDoc);
            ReplacingInWord("Razao3", contract.Company.SocialName, ref oDoc);
            ReplacingInWord("CNPJ1", companyContract.CompanyCnpj, ref oDoc);
            ReplacingInWord("CNPJ2", companyContract.CompanyCnpj, ref oDoc);
            // Only the first address is used, and the company needs at least one: with none,
            // oAddress is null and reading ZipCode throws.
            var oAddress = contract.Company.Addresses.FirstOrDefault();
            ReplacingInWord("CEPP", oAddress.ZipCode, ref oDoc);
            // Non-empty address parts get ", " appended so they join into one line, e.g. Street1
            // "Rua A" and Number "10" give "Rua A, " and "10, "; empty parts just remove their
            // token.
            if (!string.IsNullOrEmpty(oAddress.Street1))
                ReplacingInWord("Ender", oAddress.Street1 + ", ", ref oDoc);
            else
                ReplacingInWord("Ender", oAddress.Street1, ref oDoc);

            if (!string.IsNullOrEmpty(oAddress.Neighborhood))
                ReplacingInWord("bairro", oAddress.Neighborhood + ", ", ref oDoc);
            else
                ReplacingInWord("bairro", oAddress.Neighborhood, ref oDoc);

            if (!string.IsNullOrEmpty(oAddress.Number))
                ReplacingInWord("numero", oAddress.Number + ", ", ref oDoc);
            else
                ReplacingInWord("numero", oAddress.Number, ref oDoc);

            if (!string.IsNullOrEmpty(oAddress.Street2))
                ReplacingInWord("1COMP", oAddress.Street2 + ", ", ref oDoc);
            else
                ReplacingInWord("1COMP", oAddress.Street2, ref oDoc);

            if (!string.IsNullOrEmpty(oAddress.City))
                ReplacingInWord("CIDADE", oAddress.City + ", ", ref oDoc);
            else
                ReplacingInWord("CIDADE", oAddress.City, ref oDoc);

            // An empty State leaves the "uf1" token in the document unreplaced, since there is no
            // else branch.
            if (!string.IsNullOrEmpty(oAddress.State))
                ReplacingInWord("uf1", oAddress.State, ref oDoc);


            // When EmissorPlan is null, the null-conditional yields null and ReplacingInWord
            // clears the token.
            ReplacingInWord("QntUserEmiss", contract.EmissorPlan?.UserNumber.ToString(), ref oDoc);
            ReplacingInWord("ValorTotalEmiss", contract.EmissorPlan?.Value.ToString("F"), ref oDoc);
            double ValorTotalEmiss = Convert.ToDouble(contract.EmissorPlan?.Value);
            double? ValorMesEmiss = ValorTotalEmiss / contract.EmissorPlan?.UserNumber;
            ReplacingInWord("ValEmiss", Convert.ToDouble(ValorMesEmiss).ToString("F"), ref oDoc);

            // "ValorMensalFolha" is replaced here, before "ValorMensal" below, so the shorter
            // token cannot match inside it.
            ReplacingInWord("ValorImplantacaoFolha", companyContract.ValueImplantFolha.ToString("F"), ref oDoc);
            ReplacingInWord("ValorMensalFolha", contract.FolhaPlan?.Value.ToString(), ref oDoc);
            ReplacingInWord("ValorImpplantacao", companyContract.ValueImplant.ToString("F"), ref oDoc);
            // Both plans active puts their sum into "ValorMensal"; only NFe puts the NFe value
            // there unformatted; only Cofre fills "ValorMensalCofre" instead; with neither active,
            // both tokens stay unreplaced.
            if ((contract.CofrePlan?.Active ?? false) && (contract.NfePlan?.Active ?? false))
            {
                ReplacingInWord("ValorMensal", (contract.CofrePlan.Value + contract.NfePlan.Value).ToString("F"), ref oDoc);
            }
            else if (contract.NfePlan?.Active ?? false)
            {
                ReplacingInWord("ValorMensal", contract.NfePlan?.Value.ToString(), ref oDoc);
            }
            else if (contract.CofrePlan?.Active ?? false)
            {
                ReplacingInWord("ValorMensalCofre", contract.CofrePlan?.Value.ToString("F"), ref oDoc);
            }

            ReplacingInWord("CondicoesPag", companyContract.PaymentConditions, ref oDoc);
            ReplacingInWord("QuantidadeXML", contract.NfePlan?.XmlQuantity.ToString(), ref oDoc);
            ReplacingInWord("QtdXmlCofre", contract.CofrePlan?.XmlStorage.ToString(), ref oDoc);
            ReplacingInWord("ArMAZ2", contract.CofrePlan?.FileStorageMB.ToString(), ref oDoc);

            // A limit of 0 is written as "Sem Limite"; with no CofrePlan the comparison is false
            // and the else branch clears the token with null.
            if (contract.CofrePlan?.UserLimit.ToString() == "0")
                ReplacingInWord("QuantidadeUSER", "Sem Limite", ref oDoc);
            else
                ReplacingInWord("QuantidadeUSER", contract.CofrePlan?.UserLimit.ToString(), ref oDoc);

            if (contract.NfePlan?.CertificateNumber.ToString() == "0")
                ReplacingInWord("QuantidadeCnpj", "Sem Limite", ref oDoc);
            else
                ReplacingInWord("QuantidadeCnpj", contract.NfePlan?.CertificateNumber.ToString(), ref oDoc);


            // The salesperson is looked up by CustomerSalesManId; an empty name is replaced with
            // an empty string.
            var customer = CustomerService.GetCustomerByID(companyContract.CustomerSalesManId);
            if (string.IsNullOrEmpty(customer.Name)) customer.Name = string.Empty;
            ReplacingInWord("NomeConsult", customer.Name, ref oDoc);

            // These checks assign string.Empty back onto the passed companyContract, so null
            // fields of the caller's object become empty strings.
            if (string.IsNullOrEmpty(companyContract.SoftwareErp)) companyContract.SoftwareErp = string.Empty;
            ReplacingInWord("softERP", companyContract.SoftwareErp, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.KnowIxvetecBy)) companyContract.KnowIxvetecBy = string.Empty;
            ReplacingInWord("Or1", companyContract.KnowIxvetecBy, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.DirectorName)) companyContract.DirectorName = string.Empty;
            ReplacingInWord("Diretor1", companyContract.DirectorName, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.DirectorPhone)) companyContract.DirectorPhone = string.Empty;
            ReplacingInWord("tel1", companyContract.DirectorPhone, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.DirectorEmail)) companyContract.DirectorEmail = string.Empty;
            ReplacingInWord("email1", companyContract.DirectorEmail, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.FiscalName)) companyContract.FiscalName = string.Empty;
            ReplacingInWord("respFiscal", companyContract.FiscalName, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.FiscalEmail)) companyContract.FiscalEmail = string.Empty;
            ReplacingInWord("email2", companyContract.FiscalEmail, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.FinancialName)) companyContract.FinancialName = string.Empty;
            ReplacingInWord("respFinanc", companyContract.FinancialName, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.FinancialPhone)) companyContract.FinancialPhone = string.Empty;
            ReplacingInWord("tel2", companyContract.FinancialPhone, ref oDoc);

            if (string.IsNullOrEmpty(companyContract.FinancialEmail)) companyContract.FinancialEmail = string.Empty;
            ReplacingInWord("email3", companyContract.FinancialEmail, ref oDoc);

            return oDoc;
        }
    }
}
