namespace AWSHelper.SimpleDB
{
    /// <summary>
    /// One row of the company emission report: a document's parties, date and value, or, once
    /// grouped, the sum (ValueReport) and count (NumOfNF) of a company's documents.
    /// </summary>
    public class CompanyToReport
    {
        public string CNPJdest { get; set; }
        public string CNPJemit { get; set; }
        public string DataEmissao { get; set; }
        public string NomeFantasiaDest { get; set; }
        public string NomeFantasiaEmit { get; set; }
        public string RazaoSocialDest { get; set; }
        public string RazaoSocialEmit { get; set; }
        public string ValorNFe { get; set; }
        public int NumOfNF { get; set; }
        public decimal ValueReport { get; set; }
        public string TipoDeEmissao { get; set; }
    }
}
