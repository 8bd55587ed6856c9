/*
 * Tests build an in-memory Excel workbook with Sheet() and pass it to payroll services resolved
 * from IoC, after LogicEnvironment.Start has prepared the database and local servers. Conversion
 * always runs inside InBackOfficeCulture, so numbers in the sheet are read as pt-BR. Most tests
 * load Sheet's bytes into a new ExcelPackage, change one or two cells, and compare either the
 * status message or the exact text a layout (Dominio, Contmatic, AlterData, Fortes) produces from
 * the converted FolhaObject. The remaining tests store, rename, export and delete an import
 * through the MongoDB storage for a new current customer, and send the sheet to the payroll
 * service over HTTP.
 */
using System;
using System.IO;
using System.Linq;
using Logic.EldeRen;
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;
using Logic.Infrastructure;
using OfficeOpenXml;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// Payroll ("Folha", EldeRen): a sheet of company 1 with one employee (code 123) who has 8,50 hours of event 150,
    /// a value of 1500 in event 8, absences on the 4th and 5th and a health plan, for March 2024.
    /// </summary>
    public class PayrollTests
    {
        /// <summary>
        /// Each call builds a fresh workbook, so a test can change its copy freely. The "Folha"
        /// sheet keeps its headers on row 4, from column 2 onward. Row 5 holds a type letter and
        /// row 6 an event code for the two value columns, and row 7 holds the one employee.
        /// </summary>
        public static byte[] Sheet()
        {
            using (var package = new ExcelPackage())
            {
                var folha = package.Workbook.Worksheets.Add("Folha");
                // The competence date is taken from this cell: the first test expects DateCompet
                // to be 1 March 2024.
                folha.Cells[3, 7].Value = "Competência: 01/03/2024";
                folha.Cells[3, 10].Value = "Tipo do Documento: 10";
                // The headers land in columns 2 to 9, so EMP is column 2, COD is column 3, HORAS
                // EXTRAS is column 7 and SALÁRIO is column 8.
                var headers = new[] { "EMP", "COD", "FUNCIONÁRIO", "TIPO DO COLABORADOR", "FUNÇÃO", "HORAS EXTRAS", "SALÁRIO", "OBSERVAÇÕES" };
                for (var i = 0; i < headers.Length; i++)
                    folha.Cells[4, i + 2].Value = headers[i];
                // Column 7 (hours) gets type "H" and column 8 (value) gets type "V". The test of
                // thousands without a type clears the "V".
                folha.Cells[5, 7].Value = "H";
                folha.Cells[5, 8].Value = "V";
                // These are event codes 150 and 8, which the class summary gives for the hours and
                // the value.
                folha.Cells[6, 7].Value = "150";
                folha.Cells[6, 8].Value = "8";
                folha.Cells[7, 2].Value = "1";
                folha.Cells[7, 3].Value = "123";
                folha.Cells[7, 4].Value = "Ana";
                folha.Cells[7, 5].Value = "10";
                folha.Cells[7, 6].Value = "Analista";
                // Hours and value are stored as numbers, not text, so the reader meets numeric
                // cells here.
                folha.Cells[7, 7].Value = 8.5;
                folha.Cells[7, 8].Value = 1500;

                var faults = package.Workbook.Worksheets.Add("Faltas");
                // Day d goes in column d + 3, so days 1 to 31 fill columns 4 to 34.
                for (var day = 1; day <= 31; day++)
                    faults.Cells[1, day + 3].Value = day;
                faults.Cells[2, 1].Value = "123";
                faults.Cells[2, 2].Value = "Ana";
                // Columns 7 and 8 are days 4 and 5. The Dominio output carries them as the dates
                // 20240304 and 20240305.
                faults.Cells[2, 7].Value = "F";
                faults.Cells[2, 8].Value = "F";

                var medical = package.Workbook.Worksheets.Add("Convênio");
                medical.Cells[1, 1].Value = "COD";
                medical.Cells[2, 1].Value = "123";
                medical.Cells[2, 2].Value = "900";
                // The health-plan CNPJ is written with its punctuation. The Dominio line for it
                // shows only the digits, 12345678000195.
                medical.Cells[2, 3].Value = "12.345.678/0001-95";
                return package.GetAsByteArray();
            }
        }

        /// <summary>
        /// Every test here calls LogicEnvironment.Start first, which skips the test where EF6
        /// cannot run.
        /// </summary>
        [SkippableFact]
        public void SheetIsConvertedToTheTextOfTwoErpLayouts()
        {
            LogicEnvironment.Start();
            var service = IoC.Resolve<IFolhaObjectServiceV2>();
            FolhaObject folha = null;
            string status = null;
            string dominio = null, contmatic = null;
            LogicEnvironment.InBackOfficeCulture(() =>
            {
                // The out status reports problems in the sheet as text instead of an exception.
                folha = service.ConvertDocByteToObjectFolha(Sheet(), new FolhaObject { FileName = "marco.xlsx" }, EnumTypeSystem.Dominio, out status);
                dominio = service.ConvertObjectToTxtFolha(FolhaObjectUtilityService.SelectSetting("Dominio"), folha);
                contmatic = service.ConvertObjectToTxtFolha(FolhaObjectUtilityService.SelectSetting("Contmatic"), folha);
            });

            // An empty status means the sheet was accepted.
            Assert.Equal(string.Empty, status);
            // The service keeps the object it last converted in its Folha property, and this is
            // the same instance it returned.
            Assert.Same(folha, service.Folha);
            Assert.Equal(new DateTime(2024, 3, 1), folha.DateCompet);
            // One line comes from each event column (150 and 8), one from each absence day, and
            // the last from the health plan's CNPJ.
            Assert.Equal(
                "1000000001232024030150100000008830000000001\r\n" +
                "1000000001232024030008100001500000000000001\r\n" +
                "1120240304\r\n1120240305\r\n" +
                "2012345678000195\r\n", dominio);
            Assert.Equal(
                "000000012300001001500000000000008830101/03/2024" + new string(' ', 50) + "00\r\n" +
                "000000012300001000080000000001500000101/03/2024" + new string(' ', 50) + "00\r\n", contmatic);
            // The Contmatic file name ends with the competence as yyyyMM, 202403.
            Assert.Equal("1.ORIGEM_1.202403.txt", FolhaRequestUtil.FileNameAllVersion(folha, EnumTypeSystem.Contmatic));
        }

        [SkippableFact]
        public void SheetWithoutTheRequiredColumnsIsRefused()
        {
            LogicEnvironment.Start();
            byte[] sheet;
            using (var package = new ExcelPackage(new MemoryStream(Sheet())))
            {
                package.Workbook.Worksheets[1].Cells[4, 3].Value = "CODIGO";
                sheet = package.GetAsByteArray();
            }
            string status = null;
            LogicEnvironment.InBackOfficeCulture(() =>
                IoC.Resolve<IFolhaObjectServiceV2>().ConvertDocByteToObjectFolha(sheet, new FolhaObject(), EnumTypeSystem.Dominio, out status));
            // Conversion returns normally, and the status names the missing column.
            Assert.Contains("Coluna COD", status);
        }

        [SkippableFact]
        public void EachCompanyOfTheSheetIsReadOnce()
        {
            LogicEnvironment.Start();
            byte[] sheet;
            using (var package = new ExcelPackage(new MemoryStream(Sheet())))
            {
                // Rows 8 and 9 add two employees of company 2, with codes 128 and 129 built as
                // "12" + row.
                for (var row = 8; row <= 9; row++)
                {
                    package.Workbook.Worksheets[1].Cells[row, 2].Value = "2";
                    package.Workbook.Worksheets[1].Cells[row, 3].Value = "12" + row;
                    package.Workbook.Worksheets[1].Cells[row, 4].Value = "Bia";
                }
                sheet = package.GetAsByteArray();
            }
            FolhaObject folha = null;
            string status;
            LogicEnvironment.InBackOfficeCulture(() =>
                folha = IoC.Resolve<IFolhaObjectServiceV2>().ConvertDocByteToObjectFolha(sheet, new FolhaObject(), EnumTypeSystem.Dominio, out status));
            // Company 1 comes first with its single employee, then company 2 with both new rows.
            // Each company appears once, even though it spans two rows.
            Assert.Equal(new[] { 1, 2 }, folha.ListCompany.Select(c => c.ListEmployee.Count));
        }

        [SkippableFact]
        public void ZeroHoursAreConvertedToMinutes()
        {
            LogicEnvironment.Start();
            byte[] sheet;
            using (var package = new ExcelPackage(new MemoryStream(Sheet())))
            {
                package.Workbook.Worksheets[1].Cells[7, 7].Value = 0;
                sheet = package.GetAsByteArray();
            }
            var service = IoC.Resolve<IFolhaObjectServiceV2>();
            string status, alterData = null;
            LogicEnvironment.InBackOfficeCulture(() =>
                alterData = service.ConvertObjectToTxtFolha(FolhaObjectUtilityService.SelectSetting("AlterData"),
                    service.ConvertDocByteToObjectFolha(sheet, new FolhaObject(), EnumTypeSystem.AlterData, out status)));
            // The expected text holds one AlterData line per event column.
            Assert.Equal(
                "000001000010103243103240001200000000015000000000000000000123F\r\n" +
                "000002000010103243103240001200000000000800000015000000000123F\r\n", alterData);
        }

        [SkippableFact]
        public void ThousandsWithoutATypeKeepOnlyTheLayoutsDecimalDot()
        {
            LogicEnvironment.Start();
            byte[] sheet;
            using (var package = new ExcelPackage(new MemoryStream(Sheet())))
            {
                package.Workbook.Worksheets[1].Cells[5, 8].Value = null;
                sheet = package.GetAsByteArray();
            }
            var service = IoC.Resolve<IFolhaObjectServiceV2>();
            string status, fortes = null;
            LogicEnvironment.InBackOfficeCulture(() =>
                fortes = service.ConvertObjectToTxtFolha(FolhaObjectUtilityService.SelectSetting("Fortes"),
                    service.ConvertDocByteToObjectFolha(sheet, new FolhaObject(), EnumTypeSystem.Fortes, out status)));
            // Even under pt-BR, the Fortes amounts use a dot as the decimal separator and no
            // thousands separator, for example 0001500.00.
            Assert.Equal("0001\r\n10001231500000008.83000000000000.00\r\n10001230080001500.00000000000000.00\r\n", fortes);
        }

        [SkippableFact]
        public void PayrollImportsAreStoredRenamedAndListed()
        {
            LogicEnvironment.Start();
            // This CNPJ matches the one that LogicEnvironment.Start puts in STANDIN_PayrollUsers.
            var customer = LogicEnvironment.NewCurrentCustomer("11222333000181");
            var storage = IoC.Resolve<IMongoDBFolha>();
            var folha = new FolhaObject { FileName = "marco.xlsx", Excel = Sheet(), DateUpload = DateTime.Now };
            string status;

            // The first-access flag of a new company reads false until SetFirstAccessByCompanyId
            // sets it.
            Assert.False(storage.GetCompanyFolhaFirstAccess(customer.CompanyID));
            Assert.True(storage.SetFirstAccessByCompanyId(customer.CompanyID, out status));
            Assert.True(storage.GetCompanyFolhaFirstAccess(customer.CompanyID));
            // From here on, the import is identified by folha.Id.
            Assert.True(storage.AddFolhaObject(folha, out status));
            Assert.True(storage.UpdateName(customer.CompanyID, folha.Id, "março.xlsx", out status));

            Assert.Equal("março.xlsx", storage.ListFolhaByCompId(customer.CompanyID).Single().FileName);
            string fileName;
            // Export returns the same bytes that were stored, along with the renamed file name.
            Assert.Equal(folha.Excel, storage.ExcelFileExport(customer.CompanyID, folha.Id, out fileName));
            Assert.Equal("março.xlsx", fileName);
            // Deletion only marks the import: GetFolhaById still finds it, with Deleted set.
            Assert.True(storage.DeletedFolha(folha.Id, out status));
            Assert.True(storage.GetFolhaById(folha.Id).Deleted);
            // Renaming an id that does not exist fails with false instead of throwing.
            Assert.False(storage.UpdateName(customer.CompanyID, "missing", "x", out status));
        }

        [SkippableFact]
        public void SheetSentToThePayrollServiceComesBackConverted()
        {
            LogicEnvironment.Start();
            string fileName;
            // The email, password and CNPJ are the payroll user that LogicEnvironment.Start
            // configures. The call returns a request that the test sends itself.
            var request = IoC.Resolve<IFolhaRequestDownload>().DownloadExcel("folha@cofre.test", "folha", "11222333000181",
                EnumTypeSystem.Dominio, Sheet(), "marco.xlsx", out fileName);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // The body starts with the same first Dominio line the direct conversion produces.
                Assert.StartsWith("1000000001232024030150100000008830000000001\r\n", reader.ReadToEnd());
                // The download's file name is the upload's name with .txt in place of .xlsx.
                Assert.Contains("marco.txt", response.Headers["Content-Disposition"]);
            }
            Assert.StartsWith("Dominio", fileName);
            Assert.EndsWith(".txt", fileName);

            // With a wrong password, the service answers 401, which surfaces as a WebException
            // carrying the response.
            var refused = Assert.Throws<System.Net.WebException>(() => IoC.Resolve<IFolhaRequestDownload>().DownloadExcel(
                "folha@cofre.test", "wrong", "11222333000181", EnumTypeSystem.Dominio, Sheet(), "marco.xlsx", out fileName));
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ((System.Net.HttpWebResponse)refused.Response).StatusCode);
        }
    }
}
