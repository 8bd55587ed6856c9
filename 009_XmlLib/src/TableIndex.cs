namespace XmlLib
{
    /// <summary>
    /// Row of a CNPJ index collection: one per CNPJ and document type, holding the "year-month"
    /// periods that have documents.
    /// </summary>
    public class TableIndex
    {
        public string _id { get; set; }
        public string Cnpj { get; set; }
        public string[] Date { get; set; }
        public int Type { get; set; }
    }
}
