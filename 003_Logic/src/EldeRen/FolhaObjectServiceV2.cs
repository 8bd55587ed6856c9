/*
 * Turns an uploaded payroll workbook into a FolhaObject and writes that object as the delimited
 * text file of an ERP layout. ConvertDocByteToObjectFolha runs first: it fills the object from up
 * to three worksheets and keeps it in Folha. ConvertObjectToTxtFolha then walks companies, their
 * employees and each employee's non-empty columns. It builds one record per column from the layout
 * fields that are set, then adds absence and health plan lines. One running index counter numbers
 * both the company headers and the records, so the output is meant to be produced in a single
 * pass.
 */
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;
using Logic.EldeRen.Settings;
using OfficeOpenXml;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Logic.EldeRen
{
    /// <summary>
    /// Reads the payroll workbook (sheet 1 payroll, sheet 2 absences "F", sheet 3 health plan) into a FolhaObject and
    /// writes it as the text file of an ERP layout (FolhaObjectUtilityService.SelectSetting). Each SettingsFolha
    /// formatter gives "Id - value": a record is its fields ordered by Id, joined by the layout's Delimiter. Fields at
    /// Id 0 have no place in the records: they make one header line per company (FixedValue2 at Id 0 only names the
    /// system). Numbers are read and written in the culture of the host (pt-BR, comma decimals).
    /// </summary>
    public class FolhaObjectServiceV2 : IFolhaObjectServiceV2
    {
        private const string NewLine = "\r\n";

        public FolhaObject Folha { get; set; }

        public FolhaObject ConvertDocByteToObjectFolha(byte[] excel, FolhaObject folhaObj, EnumTypeSystem layout, out string status)
        {
            // A null folhaObj gets a fresh object, so callers may pass one to extend or nothing to
            // start over.
            folhaObj = folhaObj ?? new FolhaObject();
            using (var package = new ExcelPackage(new MemoryStream(excel)))
            {
                var sheets = package.Workbook.Worksheets;
                // A non-empty status from the payroll sheet ends the call at once: the object
                // comes back partly filled, and neither Excel nor Folha is set.
                ReadingExcel.WorksheetFolha(sheets[1], folhaObj, layout, out status);
                if (!string.IsNullOrEmpty(status))
                    return folhaObj;

                string sheetStatus;
                // The absence and health plan sheets are optional. Each is read only when the
                // workbook has that many sheets and the sheet is not empty (EPPlus gives a null
                // Dimension for an empty sheet). Their status does not stop the conversion.
                if (sheets.Count > 1 && sheets[2].Dimension != null)
                    ReadingExcel.WorksheetFaults(sheets[2], folhaObj, out sheetStatus);
                if (sheets.Count > 2 && sheets[3].Dimension != null)
                    ReadingExcel.WorksheetMedical(sheets[3], folhaObj, out sheetStatus);
            }
            // These two lines run only after every sheet read without a blocking status. Folha
            // therefore always holds the last fully converted workbook.
            folhaObj.Excel = excel;
            Folha = folhaObj;
            return folhaObj;
        }

        public string ConvertObjectToTxtFolha(SettingCompany settings, FolhaObject folhaObj)
        {
            var format = new SettingsFolha();
            var text = new StringBuilder();
            var index = 0;
            // FixedValue2 counts as the system tag only when it sits at Id 0. It is then passed to
            // the value formatters instead of being written as a field.
            var systemTag = settings.FixedValue2?.Id == 0 ? settings.FixedValue2 : null;

            foreach (var company in folhaObj.ListCompany)
            {
                var header = new StringBuilder();
                // Header fields are appended in this fixed order with no delimiter and no sorting
                // by Id. A company whose layout has nothing at Id 0 gets no header line at all.
                if (settings.CodeCompany?.Id == 0) header.Append(format.CodeCompany(settings.CodeCompany, company.CompanyCode));
                if (settings.DateRefInitial?.Id == 0) header.Append(format.DateRefInitial(settings.DateRefInitial, folhaObj.DateCompet));
                if (settings.DateRef?.Id == 0) header.Append(format.DateRef(settings.DateRef, folhaObj.DateCompet));
                // The header takes the shared counter before the company's records do. For
                // example, two companies with Index at Id 0 and two values each: header 1, records
                // 2 and 3, next header 4, records 5 and 6.
                if (settings.Index?.Id == 0) header.Append(format.Index(settings.Index, ++index));
                if (settings.Separator?.Id == 0) header.Append(format.Separator(settings.Separator, settings.Separator.Value));
                if (settings.Separator2?.Id == 0) header.Append(format.Separator2(settings.Separator2, settings.Separator2.Value));
                if (header.Length > 0)
                    text.Append(header).Append(NewLine);

                foreach (var employee in company.ListEmployee)
                {
                    // With no CodeEmployee setting, the empty string has no " - " prefix, and
                    // Record drops it.
                    var codeEmployee = settings.CodeEmployee == null ? string.Empty : format.CodeEmployee(settings.CodeEmployee, employee.EmployeeCode);
                    // Columns with an empty value make no record. An employee with none still gets
                    // absence and health plan lines.
                    foreach (var column in employee.ListColumns.Where(c => !string.IsNullOrEmpty(c.Value)))
                    {
                        // The counter moves on for every record even when Index sits in the header
                        // (Id 0). This keeps header numbers interleaved with record numbers as in
                        // the example above.
                        index++;
                        var fields = new List<string> { codeEmployee };
                        if (settings.Index != null && settings.Index.Id != 0) fields.Add(format.Index(settings.Index, index));
                        if (settings.Index2 != null) fields.Add(format.Index2(settings.Index2, index));
                        if (settings.CodeCompany != null && settings.CodeCompany.Id != 0) fields.Add(format.CodeCompany(settings.CodeCompany, company.CompanyCode));
                        if (settings.CodeEvent != null) fields.Add(format.CodeEvent(settings.CodeEvent, column.EventCode));
                        if (settings.CodeEventTab != null) fields.Add(format.CodeEventTab(settings.CodeEventTab, column.TabEventCode ?? string.Empty));
                        if (settings.TypeEvent != null) fields.Add(format.TypeEvent(settings.TypeEvent, column.TypeValue));
                        if (settings.ValueOrQnt != null) fields.Add(format.ValueOrQnt(settings.ValueOrQnt, settings.Value, column.TypeValue, column.Value, systemTag));
                        if (settings.Value != null) fields.Add(format.Value(settings.Value, column.Value, column.TypeValue, systemTag));
                        if (settings.DateRefInitial != null && settings.DateRefInitial.Id != 0) fields.Add(format.DateRefInitial(settings.DateRefInitial, folhaObj.DateCompet));
                        if (settings.DateRefFinal != null) fields.Add(format.Index(settings.DateRefFinal, folhaObj.DateCompet));
                        if (settings.DateRef != null && settings.DateRef.Id != 0) fields.Add(format.DateRef(settings.DateRef, folhaObj.DateCompet));
                        // Absences go either into this per-record field, with "0" when the count
                        // is missing, or onto separate lines below, never both.
                        if (settings.Faults != null && !settings.Faults.LineSeparated) fields.Add(format.Faults(settings.Faults, employee.QntFaults ?? "0"));
                        if (settings.WorkedHours != null) fields.Add(format.WorkedHours(settings.WorkedHours, "0"));
                        if (settings.WorkingDays != null) fields.Add(format.WorkingDays(settings.WorkingDays, "0"));
                        if (settings.Discount != null) fields.Add(format.Discount(settings.Discount, "0"));
                        if (settings.Bond != null) fields.Add(format.Bond(settings.Bond, employee.EmployeeNote ?? string.Empty));
                        if (settings.TypeEmploye != null) fields.Add(format.TypeEmploye(settings.TypeEmploye, employee.EmployeeType));
                        if (settings.Local != null) fields.Add(format.CodeLocal(settings.Local, employee.CodeLocal));
                        if (settings.FixedValue != null && settings.FixedValue.Id != 0) fields.Add(format.FixedValue(settings.FixedValue));
                        if (settings.FixedValue2 != null && settings.FixedValue2.Id != 0) fields.Add(format.FixedValue2(settings.FixedValue2));
                        if (settings.FixedValue3 != null && settings.FixedValue3.Id != 0) fields.Add(format.FixedValue3(settings.FixedValue3));
                        if (settings.Separator != null && settings.Separator.Id != 0) fields.Add(format.Separator(settings.Separator, settings.Separator.Value));
                        if (settings.Separator2 != null && settings.Separator2.Id != 0) fields.Add(format.Separator2(settings.Separator2, settings.Separator2.Value));
                        if (settings.Separator3 != null) fields.Add(format.Separator3(settings.Separator3, settings.Separator3.Value));
                        if (settings.Separator4 != null) fields.Add(format.Separator4(settings.Separator4, settings.Separator4.Value));
                        if (settings.DocumentType != null) fields.Add(DocumentType(format, settings.DocumentType, folhaObj.TypeProcess));

                        // Each record ends in CRLF, so the output always ends with a trailing line
                        // break when it has any line.
                        text.Append(Record(fields, settings.Delimiter)).Append(NewLine);
                    }

                    // Absences on lines of their own, one per day marked "F"; then the health plan line.
                    if (settings.Faults != null && settings.Faults.LineSeparated && employee.ListDaysFaults != null)
                    {
                        foreach (var day in employee.ListDaysFaults)
                            text.Append(format.FaultLinesSeparated(settings.Faults, day, codeEmployee, folhaObj.DateCompet)).Append(NewLine);
                    }
                    if (settings.Medical != null && employee.Medical != null)
                        text.Append(format.Medical(settings.Medical, employee.Medical)).Append(NewLine);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Picks the DocumentType formatter for the ERP named in type.Erp. Any value not listed
        /// falls through to DocumentTypeDominio.
        /// </summary>
        private static string DocumentType(SettingsFolha format, DocumentType type, int typeProcess)
        {
            switch (type.Erp)
            {
                case EnumErpSelected.EContabSuperSoft:
                    return format.DocumentTypeEContSuper(type, typeProcess);
                case EnumErpSelected.Radar:
                    return format.DocumentTypeRadar(type, typeProcess);
                case EnumErpSelected.AlterData:
                    return format.DocumentTypeAlterData(type, typeProcess);
                default:
                    return format.DocumentTypeDominio(type, typeProcess);
            }
        }

        /// <summary>
        /// The "Id - value" fields ordered by Id, without their prefix, joined by the delimiter.
        /// </summary>
        private static string Record(List<string> fields, string delimiter)
        {
            // Fields without " - " are dropped. The prefix must parse as an integer, or int.Parse
            // throws a FormatException. OrderBy is stable, so equal Ids keep the order they were
            // added in. Only the first " - " splits, so a value may contain it. For example, "3 -
            // 100", "1 - 0001" and "2 - E5" with delimiter ";" give "0001;E5;100".
            return string.Join(delimiter ?? string.Empty, fields
                .Where(f => f.Contains(" - "))
                .Select(f => new { Id = int.Parse(f.Substring(0, f.IndexOf(" - "))), Value = f.Substring(f.IndexOf(" - ") + 3) })
                .OrderBy(f => f.Id)
                .Select(f => f.Value));
        }
    }
}
