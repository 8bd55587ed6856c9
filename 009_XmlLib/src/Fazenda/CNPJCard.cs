namespace XmlLib.Fazenda
{
    /// <summary>
    /// Registration data of a company as the CNPJ card gives it.
    /// </summary>
    public class CNPJCard
    {
        public string SocialName { get; set; }
        public string FantasyName { get; set; }
        public string Street { get; set; }
        public string Street2 { get; set; }
        public string Number { get; set; }
        public string Neighboor { get; set; }
        public string City { get; set; }
        public string UF { get; set; }
        public string ZipCode { get; set; }
    }
}
