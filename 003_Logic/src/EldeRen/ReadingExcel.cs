/*
 * Turns EPPlus worksheets into a FolhaObject. WorksheetFolha first checks the header row of the
 * payroll sheet and reads the competence date and process type from row 3. It then turns each data
 * row into an Employee with one Column per filled event cell, and groups the employees under
 * distinct companies. WorksheetFaults and WorksheetMedical only enrich employees already present
 * in folha.ListCompany, so they must run after WorksheetFolha. Problems are reported through the
 * status out parameter, not by throwing.
 */
using Logic.EldeRen.Data;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Logic.EldeRen
{
    public static class ReadingExcel
    {
        public static void WorksheetFolha(ExcelWorksheet xlWorksheetFolha, FolhaObject folha, Enum.EnumTypeSystem layout, out string status)
        {
            // ValidateExcelFile returns true when a check fails. In that case folha is left
            // untouched and status holds the reason; when all checks pass, status starts out
            // empty.
            if (ValidateExcelFile(xlWorksheetFolha, layout, out status))
                return;

            var listCompany = new List<Data.Company>();
            var listEmployee = new List<Data.Employee>();
            var companytmp = string.Empty;

            // Dimension gives the used range of the sheet. These bounds are only upper limits for
            // the scans that follow.
            int row = xlWorksheetFolha.Dimension.End.Row;
            int col = xlWorksheetFolha.Dimension.End.Column;
            int lastCol;
            // lastCol is the last header in row 4 that contains "OBSERVAÇÕES", or 0 if there is
            // none. Event columns end just before it, and the notes for each row are read from it.
            GetQuantityColValid(xlWorksheetFolha, col, out lastCol);

            int lastRow;
            // lastRow is the last row with a non-empty column 2. Blank rows before it are still
            // visited by the loop.
            GetQuantityRowsValid(xlWorksheetFolha, row, out lastRow);

            #region verifica se tem local

            // When column 7 holds a location code (LOCAL, CODCALC or FILIAL), the event columns,
            // the competence cell and the type cell all shift one column to the right.
            var incrementCol = 0;

            if (xlWorksheetFolha.Cells[4, 7].Value.ToString() == "LOCAL"
                ||
                xlWorksheetFolha.Cells[4, 7].Value.ToString() == "CODCALC"
                ||
                xlWorksheetFolha.Cells[4, 7].Value.ToString() == "FILIAL")
            {
                incrementCol = 1;
            }

            #endregion verifica se tem local

            #region verifica se tem Tab Cod. Evento
            // A "Cod. Tab Evento" marker in A7 means row 7 holds tab event codes, so employee data
            // starts at row 8.
            var incrementRow = 0;

            if (xlWorksheetFolha.Cells[7, 1]?.Value != null && xlWorksheetFolha.Cells[7, 1].Value.ToString() == "Cod. Tab Evento")
            {
                incrementRow = 1;
            }

            #endregion verifica se tem Tab Cod. Evento

            // The text left after removing the "Competência:" label is parsed with DateTime.Parse,
            // which follows the current culture. Text that does not parse throws here, outside the
            // per-row try.
            folha.DateCompet = DateTime.Parse(xlWorksheetFolha.Cells[3, 7 + incrementCol].Value.ToString().Replace("Competência:", "").Trim());

            // A missing type cell falls back to process type 10, the same default
            // SelectTypeProcessEldeRen uses.
            if (xlWorksheetFolha.Cells[3, 10 + incrementCol]?.Value != null)
                folha.TypeProcess = SelectTypeProcessEldeRen(xlWorksheetFolha.Cells[3, 10 + incrementCol].Value.ToString());
            else
                folha.TypeProcess = 10;

            // One Employee per row, from the first data row through lastRow.
            for (int i = 7 + incrementRow; i <= lastRow; i++)
            {
                // Holds the last event column read, so the error message can point near the
                // failing cell.
                var cellenter = string.Empty;
                try
                {
                    // companytmp remembers the company code of the first data row; it is used in
                    // the dedup test below.
                    if (listCompany.Count == 0)
                        companytmp = xlWorksheetFolha.Cells[i, 2].Value.ToString();

                    var company = new Data.Company
                    {
                        CompanyCode = xlWorksheetFolha.Cells[i, 2].Value.ToString(),

                    };

                    string contract;
                    // Contract text is taken from the OBSERVAÇÕES column and stored as the
                    // employee note.
                    if (xlWorksheetFolha.Cells[i, lastCol] != null && xlWorksheetFolha.Cells[i, lastCol]?.Value != null)
                        contract = xlWorksheetFolha.Cells[i, lastCol].Value.ToString();
                    else
                        contract = string.Empty;

                    // Columns 2, 3 and 4 are required: an empty cell there throws, and the catch
                    // below handles it. IsEmployee is always true here, because ValidateExcelFile
                    // already required D4 to be "FUNCIONÁRIO".
                    Data.Employee employee = new Data.Employee
                    {
                        EmployeeCode = xlWorksheetFolha.Cells[i, 3].Value.ToString(),
                        EmployeeName = xlWorksheetFolha.Cells[i, 4].Value.ToString(),
                        EmployeeType = SelectTypeEmployeeEldeRen(xlWorksheetFolha.Cells[i, 5]?.Value == null ? string.Empty : xlWorksheetFolha.Cells[i, 5].Value.ToString()),
                        EmployeeFunction = xlWorksheetFolha.Cells[i, 6]?.Value == null ? string.Empty : xlWorksheetFolha.Cells[i, 6].Value.ToString(),
                        EmployeeNote = contract,
                        CompanyCode = xlWorksheetFolha.Cells[i, 2].Value.ToString(),
                        IsEmployee = xlWorksheetFolha.Cells[4, 4].Value.ToString() == "FUNCIONÁRIO" ? true : false,
                    };

                    // CodeLocal is set only when column 7 is the location column; otherwise it
                    // stays null.
                    if (incrementCol == 1)
                    {
                        if (xlWorksheetFolha.Cells[i, 7] != null && xlWorksheetFolha.Cells[i, 7]?.Value != null)
                            employee.CodeLocal = xlWorksheetFolha.Cells[i, 7].Value.ToString();
                        else
                            employee.CodeLocal = string.Empty;
                    }

                    var listColumns = new List<Column>();
                    // Example: with incrementCol 1 and lastCol 12, j runs over columns 8 to 11.
                    for (int j = 7 + incrementCol; j < lastCol; j++)
                    {
                        Column column = new Column();
                        // An event column needs a code in row 6. Cells that are empty in the
                        // current row add no Column, so only filled values are kept.
                        if (xlWorksheetFolha.Cells[6, j] != null && xlWorksheetFolha.Cells[6, j]?.Value != null)
                        {
                            column.EventCode = xlWorksheetFolha.Cells[6, j].Value.ToString();
                            if (xlWorksheetFolha.Cells[i, j] != null && xlWorksheetFolha.Cells[i, j]?.Value != null)
                            {
                                column.Description = xlWorksheetFolha.Cells[4, j].Value.ToString();
                                // Id is the row offset from row 6. Row 7 gives 1; when a tab row
                                // is present, the first data row 8 gives 2.
                                column.Id = i - 6;
                                column.Value = xlWorksheetFolha.Cells[i, j].Value.ToString();

                                // Row 5 holds the value-type marker. If it is blank, TypeValue
                                // keeps its default.
                                if (xlWorksheetFolha.Cells[5, j] != null && xlWorksheetFolha.Cells[5, j]?.Value != null)
                                    column.TypeValue = SelectTypeValueEldeRen(xlWorksheetFolha.Cells[5, j].Value.ToString());

                                // Tab event codes come from row 7 only when the "Cod. Tab Evento"
                                // marker was found.
                                if (incrementRow == 1)
                                    if (xlWorksheetFolha.Cells[7, j] != null && xlWorksheetFolha.Cells[7, j]?.Value != null)
                                        column.TabEventCode = xlWorksheetFolha.Cells[7, j].Value.ToString();

                                if (xlWorksheetFolha.Cells[4, 4].Value.ToString() != "FUNCIONÁRIO")
                                    incrementCol = 1;

                                cellenter = j.ToString();

                                listColumns.Add(column);
                            }
                        }
                    }
                    // The employee is added before its company is checked, so every employee is
                    // kept even when its company code repeats.
                    employee.ListColumns = listColumns;
                    listEmployee.Add(employee);

                    //adiciona empresa, se verdadeiro
                    if (listCompany.Count == 0 || (companytmp != company.CompanyCode && !listCompany.Any(c => c.CompanyCode == company.CompanyCode)))
                        listCompany.Add(company);
                }
                catch (Exception)
                {
                    // status is overwritten on each failure, so only the last failing row is
                    // reported. The rest of that row is skipped, and later rows are still read.
                    status = $"Erro na linha {i}, coluna {cellenter}";
                }
            }

            // Each company gets its own new list holding the employees whose CompanyCode matches,
            // in sheet order.
            var listEmp = new List<Data.Employee>();
            //roda todas empresas
            foreach (var item in listCompany)
            {
                //add o funcionário com a sua empresa
                listEmp.AddRange(listEmployee.Where(emp => emp.CompanyCode == item.CompanyCode));
                item.ListEmployee = new List<Data.Employee>();
                item.ListEmployee.AddRange(listEmp);
                listEmp = new List<Data.Employee>();
            }
            folha.ListCompany = listCompany;
        }

        /// <summary>
        /// Reads a faults sheet: column 1 is the employee code, row 1 gives day numbers, and data
        /// rows start at row 2.
        /// </summary>
        public static void WorksheetFaults(ExcelWorksheet xlWorksheetFaults, FolhaObject folha, out string status)
        {
            status = string.Empty;

            #region pega colunas faltosos
            int row = xlWorksheetFaults.Dimension.End.Row;
            // The day columns are fixed at 4 to 34, which is 31 columns, one per possible day.
            int col = 34;

            int lastRow;
            // The last row is taken from column 2, so rows past the last filled column 2 are
            // ignored even if column 1 has a code.
            GetQuantityRowsValid(xlWorksheetFaults, row, out lastRow);
            for (int i = 2; i <= lastRow; i++)
            {
                int qntFaults = 0;
                var listDaysFaults = new List<int>();

                // Only an exact "F" counts as a fault. Example: "F" under headers 3 and 17 gives
                // QntFaults "2" and days [3, 17].
                for (int j = 4; j <= col; j++)
                    if (xlWorksheetFaults.Cells[i, j] != null && xlWorksheetFaults.Cells[i, j]?.Value != null && xlWorksheetFaults.Cells[i, j].Value.ToString() == "F")
                    {
                        // The day number comes from the row 1 header of the same column, not from
                        // the column index.
                        listDaysFaults.Add(Convert.ToInt32(xlWorksheetFaults.Cells[1, j]?.Value.ToString()));
                        qntFaults++;
                    }

                // Every employee with this code, in every company, receives the same list
                // instance. Rows with no faults leave employees unchanged.
                var codeEmployee = xlWorksheetFaults.Cells[i, 1].Value.ToString();
                //verifica folha lista empresa
                foreach (var item in folha.ListCompany)
                {
                    //lista funcionários folha
                    foreach (var emp in item.ListEmployee)
                        if (emp.EmployeeCode == codeEmployee && qntFaults != 0)
                        {
                            emp.QntFaults = qntFaults.ToString();
                            emp.ListDaysFaults = listDaysFaults;
                        }

                }
            }
            #endregion pega colunas faltosos
        }

        /// <summary>
        /// Reads a medical sheet from row 2: column 1 is the employee code, column 2 the event
        /// code, and column 3 the CNPJ.
        /// </summary>
        public static void WorksheetMedical(ExcelWorksheet xlWorksheetMedical, FolhaObject folha, out string status)
        {
            status = string.Empty;

            #region pega colunas convênio médico
            int row = xlWorksheetMedical.Dimension.End.Row;
            int col = 3;

            int lastRow;
            GetQuantityRowsValid(xlWorksheetMedical, row, out lastRow);
            // Each matching employee gets an AgreementMedical built from columns 2 and 3. A later
            // row with the same code replaces an earlier one.
            for (int i = 2; i <= lastRow; i++)
            {
                // The assignment runs once for each non-empty cell among columns 1 to 3, with the
                // same values each time. It takes effect as soon as any one of them is filled.
                for (int j = 1; j <= col; j++)
                    if (xlWorksheetMedical.Cells[i, j] != null && xlWorksheetMedical.Cells[i, j]?.Value != null)
                    {
                        var codeEmployee = xlWorksheetMedical.Cells[i, 1].Value.ToString();

                        foreach (var item in folha.ListCompany)
                        {
                            foreach (var emp in item.ListEmployee)
                            {
                                if (emp.EmployeeCode == codeEmployee)
                                {
                                    var medical = new AgreementMedical
                                    {
                                        EventCode = xlWorksheetMedical.Cells[i, 2].Value.ToString(),
                                        CnpjMedical = xlWorksheetMedical.Cells[i, 3].Value.ToString(),
                                    };
                                    emp.Medical = medical;
                                }

                            }
                        }
                    }
            }
            #endregion pega colunas convênio médico
        }

        #region Métodos privados

        /// <summary>
        /// Métodos responsável por pegar o quantidade de colunas válidas.
        /// </summary>
        private static void GetQuantityColValid(ExcelWorksheet xlWorksheetFolha, int colCount, out int col)
        {
            // Scans every column of row 4, and the last header containing "OBSERVAÇÕES" wins; the
            // test is case-insensitive through ToUpper. If none is found, the result stays 0.
            col = 0;
            //quantida de colunas, verdadeiro.
            for (int j = 1; j <= colCount; j++)
                if (xlWorksheetFolha.Cells[4, j] != null && xlWorksheetFolha.Cells[4, j]?.Value != null
                    && xlWorksheetFolha.Cells[4, j].Value.ToString().ToUpper().Contains("OBSERVAÇÕES"))
                    col = j;
        }

        /// <summary>
        /// Métodos responsável por pegar o quantidade de linhas válidas.
        /// </summary>
        private static void GetQuantityRowsValid(ExcelWorksheet xlWorksheetFolha, int rowCount, out int row)
        {
            // Scans every row, and the last row whose column 2 has non-empty text wins. Gaps do
            // not stop the scan; if none is found, the result stays 0.
            row = 0;
            //calcular linhas, verdadeiro.
            for (int j = 1; j <= rowCount; j++)
                if (xlWorksheetFolha.Cells[j, 2] != null && xlWorksheetFolha.Cells[j, 2]?.Value != null &&
                    !string.IsNullOrEmpty(xlWorksheetFolha.Cells[j, 2].Value.ToString()))
                    row = j;
        }

        /// <summary>
        /// Métodos responsável por pegar o tipo de processo pelo valor da folha(planilha).
        /// </summary>
        private static int SelectTypeProcessEldeRen(string type)
        {
            // The checks run by substring in this order, so the first code contained wins. "Tipo
            // 31" gives 31, while "110" gives 10. Text with no listed code also gives 10.
            if (type.Contains("10"))
                return 10;
            else if (type.Contains("11"))
                return 11;
            else if (type.Contains("12"))
                return 12;
            else if (type.Contains("13"))
                return 13;
            else if (type.Contains("14"))
                return 14;
            else if (type.Contains("15"))
                return 15;
            else if (type.Contains("20"))
                return 20;
            else if (type.Contains("21"))
                return 21;
            else if (type.Contains("22"))
                return 22;
            else if (type.Contains("30"))
                return 30;
            else if (type.Contains("31"))
                return 31;
            else if (type.Contains("32"))
                return 32;

            return 10;
        }

        /// <summary>
        /// Métodos responsável por pegar o tipo de colaborador pelo valor da folha(planilha).
        /// </summary>
        private static Enum.EnumTypeEmployee SelectTypeEmployeeEldeRen(string type)
        {
            // Only an exact match after trimming is accepted. Empty or unknown text falls back to
            // Employee.
            if (type.Trim() == "10")
                return Enum.EnumTypeEmployee.Employee;
            else if (type.Trim() == "20")
                return Enum.EnumTypeEmployee.Partner;
            else if (type.Trim() == "30")
                return Enum.EnumTypeEmployee.Domestic;
            else if (type.Trim() == "40")
                return Enum.EnumTypeEmployee.SelfEmployed;
            else if (type.Trim() == "50")
                return Enum.EnumTypeEmployee.Cooperator;

            return Enum.EnumTypeEmployee.Employee;
        }

        /// <summary>
        /// Métodos responsável por pegar o tipo de valor pelo valor da folha(planilha).
        /// </summary>
        private static Enum.EnumTypeValue SelectTypeValueEldeRen(string type)
        {
            // H is matched anywhere in the text, so "2H" gives H. The other markers must match
            // exactly after trimming, and anything else gives Default.
            if (type.Trim().Contains("H"))
                return Enum.EnumTypeValue.H;
            else if (type.Trim() == "D")
                return Enum.EnumTypeValue.D;
            else if (type.Trim() == "V")
                return Enum.EnumTypeValue.V;
            else if (type.Trim() == "P")
                return Enum.EnumTypeValue.P;
            else if (type.Trim() == "R")
                return Enum.EnumTypeValue.R;
            else if (type.Trim() == "480")
                return Enum.EnumTypeValue.Mult480;
            else if (type.Trim() == "100")
                return Enum.EnumTypeValue.Mult100;
            else if (type.Trim() == "440")
                return Enum.EnumTypeValue.x440;

            return Enum.EnumTypeValue.Default;
        }

        /// <summary>
        /// Métodos responsável por validar se o arquivo tem as colunas válidas.
        /// </summary>
        private static bool ValidateExcelFile(ExcelWorksheet xlWorksheetFolha, Enum.EnumTypeSystem layout, out string status)
        {
            // Returns true on the first failed check, after appending its message to status. The
            // checks run in order: headers B4 to F4, then layout-specific G4 and competence, then
            // the document type.
            status = string.Empty;
            if (xlWorksheetFolha.Cells[4, 2].Value.ToString() != "EMP")
            {
                status += "\r\nColuna EMP, posição linha 4 coluna 2, faltando.";
                return true;
            }

            if (xlWorksheetFolha.Cells[4, 3].Value.ToString() != "COD")
            {
                status += "\r\nColuna COD, posição linha 4 coluna 3, faltando.";
                return true;
            }

            if (xlWorksheetFolha.Cells[4, 4].Value.ToString() != "FUNCIONÁRIO")
            {
                status += "\r\nColuna FUNCIONÁRIO, posição linha 4 coluna 4, faltando.";
                return true;
            }

            if (xlWorksheetFolha.Cells[4, 5].Value.ToString() != "TIPO DO COLABORADOR")
            {
                status += "\r\nColuna TIPO DO COLABORADOR, posição linha 4 coluna 5, faltando.";
                return true;
            }

            if (xlWorksheetFolha.Cells[4, 6].Value.ToString() != "FUNÇÃO")
            {
                status += "\r\nColuna FUNÇÃO, posição linha 4 coluna 6, faltando.";
                return true;
            }

            #region valid contmatic
            // The Contmatic_Rateio and Modulos layouts need LOCAL in G4 and the competence label
            // in H3, since the location column shifts it right.
            if (layout == Enum.EnumTypeSystem.Contmatic_Rateio || layout == Enum.EnumTypeSystem.Modulos)
            {
                if (xlWorksheetFolha.Cells[4, 7].Value.ToString() != "LOCAL")
                {
                    status += "\r\nColuna LOCAL, posição linha 4 coluna 7, faltando.";
                    return true;
                }
                if (!xlWorksheetFolha.Cells[3, 8].Value.ToString().Contains("Competência"))
                {
                    status += "\r\nCompetência é obrigatório está na posição linha 3 coluna 7.";
                    return true;
                }
            }
            #endregion valid contmatic

            #region valid rubi
            // The Rubi layout needs CODCALC in G4 and the competence label in H3.
            if (layout == Enum.EnumTypeSystem.Rubi)
            {
                if (xlWorksheetFolha.Cells[4, 7].Value.ToString() != "CODCALC")
                {
                    status += "\r\nAdicione Coluna CODCALC na posição linha 4 coluna 7, conforme planilha modelo.";
                    return true;
                }
                if (!xlWorksheetFolha.Cells[3, 8].Value.ToString().Contains("Competência"))
                {
                    status += "\r\nCompetência é obrigatório está na posição linha 3 coluna 8, conforme planilha modelo.";
                    return true;
                }
            }
            #endregion  valid rubi

            #region valid outros
            switch (layout)
            {
                case Enum.EnumTypeSystem.Contmatic_Rateio:
                case Enum.EnumTypeSystem.Modulos:
                case Enum.EnumTypeSystem.Rubi:
                    break;
                default:
                    // Other layouts must not have a LOCAL or CODCALC column. Their competence
                    // label must be in G3.
                    if (xlWorksheetFolha.Cells[4, 7].Value.ToString() == "LOCAL" || xlWorksheetFolha.Cells[4, 7].Value.ToString() == "CODCALC")
                    {
                        status += $"\r\nColuna {xlWorksheetFolha.Cells[4, 7].Value.ToString()} não existe para o sistema {layout.ToString()}, conforme planilha modelo.";
                        return true;
                    }
                    if (!xlWorksheetFolha.Cells[3, 7].Value.ToString().Contains("Competência"))
                    {
                        status += "\r\nCompetência é obrigatório está na posição linha 3 coluna 7.";
                        return true;
                    }
                    break;
            }
            #endregion valid outros

            #region valid tipoDeDocumento
            // The Dominio, Econtab, SuperSoft and Radar layouts also need "Tipo" in J3, the cell
            // WorksheetFolha reads the process type from when there is no location column.
            switch (layout)
            {
                case Enum.EnumTypeSystem.Dominio:
                case Enum.EnumTypeSystem.Econtab:
                case Enum.EnumTypeSystem.SuperSoft:
                case Enum.EnumTypeSystem.Radar:
                    if (!xlWorksheetFolha.Cells[3, 10].Value.ToString().Contains("Tipo"))
                    {
                        status += "\r\nTipo do Documento é obrigatório para esse sistema, favor inserir na posição (linha 3 coluna 10) conforme descrito na planilha modelo.";
                        return true;
                    }
                    break;
            }
            #endregion valid tipoDeDocumento

            // false means the sheet passed every check.
            return false;
        }
        #endregion métodos privados
    }
}
