/*
 * Exposes NFSe configuration values read through the setting service, plus the company and setting
 * services resolved once and shared by all callers. Each configuration getter reads its key on
 * every access, with no caching of the value. On failure it logs the exception through a log
 * service resolved on the spot, then rethrows so the caller still sees the original error.
 * CityCode also converts its value to an integer.
 */
using System;
using Logic.Infrastructure;
using Logic.Users;

namespace Logic.Payment.NFSe
{
   public static class NFSeSettings
    {

        #region Services

        private static ICompanyService compService;        
        /// <summary>
        /// Resolved from the IoC container on the first read and kept in compService for later
        /// reads.
        /// </summary>
        public static ICompanyService CompanyService
        {
            get
            {
                if (compService == null)
                {
                    compService = IoC.Resolve<ICompanyService>();
                }
                return compService;
            }
        }

        private static Setting.ISettingService settingService;
        /// <summary>
        /// Every configuration getter below goes through this property, so the first getter call
        /// resolves the setting service and later calls reuse it.
        /// </summary>
        public static Setting.ISettingService SettingService
        {
            get
            {
                if (settingService == null)
                {
                    settingService = IoC.Resolve<Setting.ISettingService>();
                }
                return settingService;
            }
        }

        #endregion

        #region Configurações

        /// <summary>
        /// Descrição das NFSe
        /// </summary>
        public static string NFSeDescription
        {
            get
            {
                try
                {
                    // No fallback value is passed here, unlike CityCode, so what a missing key
                    // yields is up to the setting service.
                    return SettingService.GetSettingValue("NFSe.BillDescription");
                }
                catch (Exception ex)
                {
                    // The prefix and ex.Message are joined with no separator, so the message text
                    // runs straight on after the property name.
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get NFSeDescription" + ex.Message, ex);
                   // A bare throw keeps the original stack trace after logging.
                   throw;
                }
               
            }
        }

        public static string UrlOfNFSe
        {
            get
            {
                try
                {
                    // Read fresh on each access, so a changed setting shows up on the next read
                    // without a restart.
                    return SettingService.GetSettingValue("NFSe.UrlOfNFSe");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get UrlOfNFSe" + ex.Message, ex);
                    throw;
                }

            }
        }


        public static string DownloadUrlOfNFSe
        {
            get
            {
                try
                {
                    // Same read-log-rethrow pattern as UrlOfNFSe, with its own key and log prefix.
                    return SettingService.GetSettingValue("NFSe.DownloadUrlOfNFSe");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get DownloadUrlOfNFSe" + ex.Message, ex);
                    throw;
                }

            }
        }


        public static string EmailTextTemplate
        {
            get
            {
                try
                {
                    // The template text is returned as stored; nothing is filled into it here.
                    return SettingService.GetSettingValue("NFSe.EmailTextTemplate");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get EmailTextTemplate" + ex.Message, ex);
                    throw;
                }

            }
        }


        public static string InscriptionOfCompanyInNFSe
        {
            get
            {
                try
                {
                    // Returned as the raw setting string with no format checks.
                    return SettingService.GetSettingValue("NFSe.CompanyInscription");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get InscriptionOfCompanyInNFSe" + ex.Message, ex);
                    throw;
                }

            }
        }


        /// <summary>
        /// Código da Tabela 09 - http://www.camaradecuritiba.pr.gov.br/anexos/NFE/Manual_de_orientacoes_contribuintes_issqn-V1.1.pdf
        /// Comercialização da nota
        /// </summary>
        public static string ProductServiceCode
        {
            get
            {
                try
                {
                    // This getter and CityTributationCode return the stored code text unchanged;
                    // nothing here checks it against any table.
                    return SettingService.GetSettingValue("NFSe.ProductServiceCode");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get ProductServiceCode" + ex.Message, ex);
                    throw;
                }

            }
        }


        /// <summary>
        /// Código de tributação da cidade - colocar do manual da cidade
        /// </summary>
        public static string CityTributationCode
        {
            get
            {
                try
                {
                    return SettingService.GetSettingValue("NFSe.CityTributationCode");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get CityTributationCode" + ex.Message, ex);
                    throw;
                }

            }
        }

        /// <summary>
        /// Código da cidade
        /// </summary>
        public static int CityCode
        {
            get
            {
                try
                {
                    // Unlike the string getters, this one passes a fallback value. If the stored
                    // text is not numeric, Convert.ToInt32 throws FormatException, which is logged
                    // and rethrown. A null value converts to 0.
                    return Convert.ToInt32(SettingService.GetSettingValue("NFSe.CityCode", "2611606"));
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get CityCode" + ex.Message, ex);
                    throw;
                }

            }
        }


        public static string CNPJEmit
        {
            get
            {
                try
                {
                    // Returned as stored, so any punctuation in the value is kept.
                    return SettingService.GetSettingValue("NFSe.CNPJEmit");
                }
                catch (Exception ex)
                {
                    IoC.Resolve<Logging.ILogService>().InsertLog(Logging.LogTypeEnum.GeneralMeaning, "Error in get CNPJEmit" + ex.Message, ex);
                    throw;
                }

            }
        }

        #endregion


    }
}
