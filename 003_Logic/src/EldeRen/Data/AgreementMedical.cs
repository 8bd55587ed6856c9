/*
 * Plain holder that pairs a medical CNPJ with an event code for an employee.
 */
namespace Logic.EldeRen.Data
{
    public class AgreementMedical
    {
        public string CnpjMedical { get; set; }
        public string EventCode { get; set; }
    }
}
