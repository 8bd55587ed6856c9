/*
 * Groups a company's code, name and identification type with the list of employees read for that
 * company from the payroll sheet.
 */
using System.Collections.Generic;

namespace Logic.EldeRen.Data
{
    public class Company
    {
        public string CompanyName { get; set; }
        public string CompanyCode { get; set; }
        public Enum.EnumTypeIdentCompany TypeIdentCompany { get; set; }
        public List<Employee> ListEmployee { get; set; }
    }
}
