namespace NFSeBrasil.NfseSpPortal.Data
{
    /// <summary>
    /// One row of the portal's ISS guide list. NumGuia is the guide number, or "EMITIR GUIA" while
    /// the guide has not been issued; EmitirGuiaUri is the link that issues or downloads it.
    /// </summary>
    public class IssGuide
    {
        public string InscMunicipal { get; set; }
        public string RazaoSocial { get; set; }
        public string Incidencia { get; set; }
        public string Vencimento { get; set; }
        public string Emissao { get; set; }
        public string ValorTotal { get; set; }
        public string NumGuia { get; set; }
        public string EmitirGuiaUri { get; set; }
        public bool Emitida { get; set; }
    }
}
