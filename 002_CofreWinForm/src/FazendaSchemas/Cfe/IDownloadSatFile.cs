using System;

namespace FazendaSchemas.Cfe
{
    /// <summary>
    /// What the CF-e portal scraper hands to the program: each downloaded CF-e, the portal's error
    /// returns, the keys already downloaded, and the SAT equipment with its last consult.
    /// </summary>
    public interface IDownloadSatFile
    {
        bool DownloadedSatFile(string xmlSat, string cnpj, string numEquip);
        bool SaveLogError(string xmlReturn);
        bool CheckKeyExistInDataBase(string key, bool forceDownload);
        void UpdateSatEquipamentLastConsult(string cnpj, string numSerie, DateTime lastConsult);
        void InsertUpdateSatEquipament(string numSerie, string certCnpj, string situacao, DateTime? ultimaComunicacao, DateTime ultimaComunicacaoUpdate, DateTime? ultimaConsulta);
    }
}
