/*
 * Implements the IDownloadSatFile callbacks used while downloading SAT CF-e files. It saves each
 * XML and counts successful downloads, and it logs responses that fail. It also reports whether a
 * key is already stored and records when each equipment was last consulted. The IsRechecking flag
 * set by the constructor is passed to the save step and turns off the last-consult updates. Two
 * static helpers read and set a one-time hotfix flag in ConfigDownCenter.
 */
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter.DownloadSAT;
using CofreWinForm.OldCodes;
using FazendaSchemas.Cfe;
using System;
using System.Xml;
using XmlLib;
using XmlLib.DownloadCount;
using XmlLib.Interfaces;

namespace CofreWinForm.DownloadCenter.Helper.Sat_Services
{
    public partial class DownloadSatFileService : IDownloadSatFile
    {
        public bool IsRechecking { get; set; }
        public DownloadSatFileService() : this(false)
        {
        }
        public DownloadSatFileService(bool isRechecking)
        {
            IsRechecking = isRechecking;
        }
        public bool DownloadedSatFile(string xmlSat, string cnpj, string numEquip)
        {
            try
            {
                // isDownloaded comes back non-empty only when something was stored; it is then
                // passed to DownloadCounting as the counted item.
                DownloadXmlTask.SaveXmlSatInFolderAndSqLite(xmlSat, cnpj, IsRechecking, out var isDownloaded);

                // The proxy configuration is filled in only when it is still null, before the
                // counting call below.
                if (FazendaNFeService.ProxyConfiguration is null)
                {
                    FazendaNFeService.ProxyConfiguration = new ProxyConfiguration();
                }

                if (!string.IsNullOrEmpty(isDownloaded))
                {
                    // Counts one successful download per saved XML for the current session and
                    // CNPJ.
                    DownloadCounting.SuccessCount(CofreWinForm.Data.info.MyInformation.sessionGuid, cnpj, isDownloaded, 1, false, 1, false);
                }

                return true;
            }
            catch (System.Exception)
            {
                // On failure the key is taken from the infCFe Id attribute with "CFe" removed,
                // e.g. Id "CFeABC" gives "ABC". The prefix is mapped to the empty namespace so it
                // matches unqualified elements.
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlSat);

                var ns = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("CFe", string.Empty);
                var xmlnfe = xmlDoc.SelectSingleNode("//CFe:infCFe", ns)?.Attributes?["Id"]?.InnerText?.Replace("CFe", string.Empty);

                LogHelper.CreateLogLastResponseSat(xmlSat, cnpj, xmlnfe);
                return false;
            }

        }
        public bool SaveLogError(string xmlReturn)
        {
            var xmlDoc = new System.Xml.XmlDocument();
            // The reply is wrapped in one root element so that several top-level fragments still
            // parse as a single document.
            xmlDoc.LoadXml("<rooting>" + xmlReturn + "</rooting>");
            var ns = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
            ns.AddNamespace("resLote", "");
            var nodeCnpj = xmlDoc.SelectSingleNode("//resLote:infContribuinte//resLote:CNPJ", ns);
            var nodeDhEnvioLote = xmlDoc.SelectSingleNode("//resLote:Lote//resLote:dhEnvioLote", ns);
            try
            {
                // Takes the first 8 characters of dhEnvioLote as the log label. Whether logging
                // succeeds or fails, the method ends by throwing Exception("Sat") and never
                // returns normally.
                LogHelper.CreateLogLastResponseSat(xmlReturn, nodeCnpj?.InnerText, nodeDhEnvioLote?.InnerText.Substring(0, 8));
                throw new Exception("Sat");
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogLastResponseSat(xmlReturn, nodeCnpj?.InnerText, nodeDhEnvioLote?.InnerText.Substring(0, 8));
                throw new Exception("Sat");
            }

        }
        public bool CheckKeyExistInDataBase(string key, bool forceDownload)
        {
            try
            {
                // Returns true only when the key is stored and IgnoreAlreadyDownloadedXmlKeys is
                // set. With that option off every key is downloaded again, and lookup errors also
                // mean "not stored".
                var exist = DownloadData.XmlExistsOnBaseSat(key);

                if (exist && !ConfigDownCenter.IgnoreAlreadyDownloadedXmlKeys)
                    exist = false;

                return exist;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void UpdateSatEquipamentLastConsult(string cnpj, string numSerie, DateTime lastConsult)
        {
            // Rechecks leave equipment timestamps and the status setting unchanged.
            if (!IsRechecking)
            {
                try
                {
                    var equipament = DownloadData.GetEquipamentsSat(cnpj, numSerie);
                    equipament.DtLastVerification = lastConsult;
                    DownloadData.InsertOrUpdateEquipamentSat(equipament, true);
                    var settingMessage = string.Empty;
                    // The status text is stored under "<cnpj>.SatStatus"; errors are written to
                    // the same key with an "Erro - " prefix.
                    ConfigDownCenter.SettingValue($"{cnpj}.SatStatus", "Equipamento " + numSerie + " sendo consultado...", ref settingMessage);
                }
                catch (Exception ex)
                {
                    var settingMessage = string.Empty;
                    ConfigDownCenter.SettingValue($"{cnpj}.SatStatus", "Erro - " + ex.Message, ref settingMessage);
                }
            }
        }

        public void InsertUpdateSatEquipament(string numSerie, string certCnpj, string situacao, DateTime? ultimaComunicacao, DateTime ultimaComunicacaoUpdate, DateTime? ultimaConsulta)
        {
            IEquipamentSat equipament = new EquipamentoSat
            {
                NumberSeries = numSerie,
                CertCnpj = certCnpj,
                Situation = situacao,
                DtLastCommunication = ultimaComunicacao,
                DtLastCommunicationUpdate = ultimaComunicacaoUpdate,
                DtLastVerification = ultimaConsulta
            };

            var equip = DownloadData.GetEquipamentsSat(equipament.CertCnpj, equipament.NumberSeries);

            // An existing record keeps its stored DtLastVerification, so ultimaConsulta only
            // applies to equipment seen for the first time.
            if (equip != null)
            {
                equipament.DtLastVerification = equip.DtLastVerification;
            }

            DownloadData.InsertOrUpdateEquipamentSat(equipament);
        }

        public static bool AlreadyRunnedHotfix()
        {
            bool? settingValue = null;
            // Returns what ConfigDownCenter.GettingValue reports for the hotfix key;
            // SetHotfixAsDone writes true to that same key.
            return ConfigDownCenter.GettingValue("HotfixSatEquipStatus3.8", ref settingValue, false);
        }
        public static void SetHotfixAsDone()
        {
            bool? settingValue = false;
            ConfigDownCenter.SettingValue("HotfixSatEquipStatus3.8", true, ref settingValue);
        }

    }
}
