/*
 * Holds one company row with paired values for each module: the current monthly amount as a
 * decimal and the readjusted amount as a string.
 */
namespace Logic.Report
{
    using Logic.Infrastructure;
    using Logic.Plan;
    using Logic.Users;

    public class ReadjustExcelObj
    {

        public int CompanyId { get; set; }
        public string Nome_Empresa { get; set; }
        public decimal Cofre_Men_Atual { get; set; }
        /// <summary>
        /// Readjusted amounts are strings, unlike the decimal current amounts, so they are not
        /// checked as numbers.
        /// </summary>
        public string Cofre_Men_Reaj { get; set; }
        public decimal Nfe_Men_Atual { get; set; }
        public string Nfe_Men_Reaj { get; set; }
        public decimal Folha_Men_Atual { get; set; }
        public string Folha_Men_Reaj { get; set; }
        public decimal Emissor_Men_Atual { get; set; }
        public string Emissor_Men_Reaj { get; set; }
        public decimal Sped_Men_Atual { get; set; }
        public string Sped_Men_Reaj { get; set; }
    }
}
