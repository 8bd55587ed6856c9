/*
 * Exports documents, data tables and commission reports to Excel through ExcelService, then reads
 * the produced workbooks back to check headers and cells. ResponseRecorder stands in for the
 * server side of an ASP.NET request: it builds an HttpContext over itself, keeps every body byte
 * and unknown header the response sends, and reopens the body as a workbook when asked. Each
 * export gets a fresh recorder, because Body only ever grows and would otherwise mix two
 * workbooks. Calls run in order: LogicEnvironment.Start, the export into the recorder's Context,
 * then Sheet, which flushes before reading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using Logic.Excel;
using Logic.Infrastructure;
using Logic.Report;
using Logic.XmlTags.Data;
using MongoDBHelper;
using OfficeOpenXml;
using XmlLib;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// The server's side of a request whose response is kept in memory: what a page hands to ExcelService as its
    /// HttpContext (HTTP/1.0, so the body is kept as written).
    /// </summary>
    public class ResponseRecorder : HttpWorkerRequest
    {
        /// <summary>
        /// Every chunk the response sends through SendResponseFromMemory is appended here, so after
        /// a flush it holds the whole xlsx body.
        /// </summary>
        public MemoryStream Body { get; } = new MemoryStream();
        /// <summary>
        /// The comparer is case-insensitive, so tests can look up content-disposition in lower case
        /// whatever case the service writes. Only headers sent through SendUnknownResponseHeader
        /// land here; known headers are discarded.
        /// </summary>
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public HttpContext Context { get; }

        public ResponseRecorder()
        {
            // The context is built over this worker request, so whatever is written to
            // Context.Response reaches the overrides below.
            Context = new HttpContext(this);
        }

        public ExcelWorksheet Sheet()
        {
            // Flush pushes buffered output through SendResponseFromMemory; without it Body can
            // still be empty and the package would fail to open.
            Context.Response.Flush();
            // The package reads a copy of the bytes, so Body itself is left as it was.
            return new ExcelPackage(new MemoryStream(Body.ToArray())).Workbook.Worksheets[1];
        }

        public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
        public override void SendUnknownResponseHeader(string name, string value) => Headers[name] = value;
        public override string GetUriPath() => "/";
        public override string GetQueryString() => string.Empty;
        public override string GetRawUrl() => "/";
        public override string GetHttpVerbName() => "GET";
        public override string GetHttpVersion() => "HTTP/1.0";
        public override string GetRemoteAddress() => "127.0.0.1";
        public override int GetRemotePort() => 0;
        public override string GetLocalAddress() => "127.0.0.1";
        public override int GetLocalPort() => 80;
        /// <summary>
        /// Status lines, known headers, file sends, flushes and the end of the request are ignored;
        /// only body bytes and unknown headers are kept.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { }
        public override void SendKnownResponseHeader(int index, string value) { }
        public override void SendResponseFromFile(string filename, long offset, long length) { }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { }
    }

    public class ExcelTests
    {
        [SkippableFact]
        public void DocumentsAreExportedToASheetSentInTheResponse()
        {
            LogicEnvironment.Start();
            string status;
            EnumXmlType type;
            // GetXml parses the sample file into a stored-document object; the status and type
            // outputs are not checked.
            var nfe = IoC.Resolve<IMongoDBV2>().GetXml(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "nfe.xml")), out status, out type);
            nfe.Tags = new[] { "t1" };
            var list = new List<IXmlMongoDB> { nfe };
            // Tag id t1 on the document resolves through these company tags to the name shown in
            // the tags column.
            var tags = new CompanyTags { ListTag = { new Tag { TagId = "t1", Name = "Compras" } } };
            var response = new ResponseRecorder();

            // The list is passed by ref because the export changes the caller's variable, which is
            // asserted to be null right after.
            ExcelService.CreateExcelFileXmlsMongoDB(ref list, response.Context, null, EnumXmlType.NFe, tags);

            Assert.Null(list);
            var sheet = response.Sheet();
            Assert.StartsWith("attachment;  filename=Relatorio Xml Cofre IXVETEC", response.Headers["content-disposition"]);
            // Row 3 holds the column headers and row 4 the first document.
            Assert.Equal("Num NFe", sheet.Cells[3, 1].Text);
            Assert.Equal(1234.0, sheet.Cells[4, 1].Value);
            // Dots, slashes and hyphens are stripped so the check holds whether or not the CNPJ is
            // written with a mask.
            Assert.Equal("98765432000110", sheet.Cells[4, 7].Text.Replace(".", "").Replace("/", "").Replace("-", ""));
            // Each tag name is followed by ", ", so a single tag leaves a trailing separator.
            Assert.Equal("Compras, ", sheet.Cells[4, 12].Text);
            Assert.Equal("43200312345678000195550010000012341123456789", sheet.Cells[4, 11].Text);

            // A document whose list of events is empty.
            nfe.Events = new string[0];
            list = new List<IXmlMongoDB> { nfe };
            response = new ResponseRecorder();
            ExcelService.CreateExcelFileXmlsMongoDB(ref list, response.Context, null, EnumXmlType.NFe, tags);
            // The access key column is still filled when the document has an empty events array.
            Assert.Equal("43200312345678000195550010000012341123456789", response.Sheet().Cells[4, 11].Text);
        }

        [SkippableFact]
        public void TableIsExportedAsBytesAndAsAResponse()
        {
            LogicEnvironment.Start();
            var table = new DataTable();
            table.Columns.Add("Valor", typeof(decimal));
            table.Columns.Add("Empresa");
            table.Rows.Add(10.5m, "Alfa");
            table.Rows.Add(2m, "Beta");

            // The byte overload names the sheet after its argument, puts the column names in row 1
            // and the table rows from row 2 on, in table order.
            var sheet = new ExcelPackage(new MemoryStream(ExcelService.DumpExcel(table, "Valores"))).Workbook.Worksheets["Valores"];
            Assert.Equal("Empresa", sheet.Cells[1, 2].Text);
            Assert.Equal("Beta", sheet.Cells[3, 2].Text);
            Assert.Equal(10.5, Convert.ToDouble(sheet.Cells[2, 1].Value));

            var response = new ResponseRecorder();
            ExcelService.DumpExcel(table, response.Context, "Valores", "relatorio");
            Assert.Equal("Alfa", response.Sheet().Cells[2, 2].Text);
            // The response overload adds .xlsx to the given file name in the attachment header.
            Assert.Equal("attachment;  filename=relatorio.xlsx", response.Headers["content-disposition"]);

            // The commission sheet of a salesperson without companies.
            response = new ResponseRecorder();
            ExcelService.DumpExcelCommission(new List<CommissionReportObj> { new CommissionReportObj { SalesManName = "Sérgio", ListCommissionCompanyDetails = new List<CommissionCompanyDetail>() } }, response.Context, "comissao");
            // Even with an empty list of companies, the header cell at row 5, column 8 is still
            // written.
            Assert.Equal("Mensalidade", response.Sheet().Cells[5, 8].Text);
        }
    }
}
