/*
 * Carries one payroll-sheet row as an employee: code, name, type, function, note, local code and
 * the event Columns from that row. Fault days and the medical agreement are filled in later, from
 * the faults sheet and the medical sheet.
 */
using System;
using System.Collections.Generic;

namespace Logic.EldeRen.Data
{
    public class Employee
    {
        public List<Column> ListColumns { get; set; }
        /// <summary>
        /// The MongoDB BSON serializer skips this property, so the company code is used only in
        /// memory for grouping.
        /// </summary>
        [global::MongoDB.Bson.Serialization.Attributes.BsonIgnore]
        public string CompanyCode { get; set; }
        public bool IsEmployee { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string CodeLocal { get; set; }
        public string EmployeeFunction { get; set; }
        public string QntFaults { get; set; }
        public List<int> ListDaysFaults { get; set; }
        public string EmployeeNote { get; set; }
        public Data.AgreementMedical Medical { get; set; }
        public Enum.EnumTypeEmployee EmployeeType { get; set; }
    }
}
