using FazendaSchemas.Cfe;
using System;
using System.ComponentModel;

namespace CofreWinForm.DownloadCenter.Helper.Sat_Services
{
    /// <summary>
    /// One fiscal-receipt equipment of a CNPJ; the non-browsable fields are hidden from property
    /// grids and bound lists.
    /// </summary>
    public class EquipamentoSat : IEquipamentSat
    {
        public string CertCnpj { get; set; }
        public string NumberSeries { get; set; }
        public string Situation { get; set; }
        public DateTime? DtLastCommunication { get; set; }
        public DateTime DtLastCommunicationUpdate { get; set; }
        public DateTime? DtLastVerification { get; set; }
        [Browsable(false)]
        public bool IsProcessing { get; set; }
        [Browsable(false)]
        public DateTime DtCreated { get; set; }
    }
}
