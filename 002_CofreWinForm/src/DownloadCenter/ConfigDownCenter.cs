/*
 * Keeps the download centre's settings as text rows in the DownloadData store, with one static
 * field per setting acting as a process-wide cache. A default is cached on first read but never
 * stored, so the store has no row for a setting until its setter runs. Writes made through this
 * class update store and cache together. The per-certificate helpers build their keys from the
 * CNPJ and use a throwaway local cache, so each of their calls reads or writes the store directly.
 */
using System;
using System.Globalization;
using System.IO;

namespace CofreWinForm.DownloadCenter
{
    /// <summary>
    /// Settings of the download centre, kept as key/value rows in its SQLite database. Each
    /// property reads through GettingValue with a cached backing field and a default used when no
    /// value is stored, and writes back through SettingValue under the same key.
    /// </summary>
    public static class ConfigDownCenter
    {
        #region Store

        /// <summary>
        /// Returns the cached value when the cache holds one; otherwise reads the stored value,
        /// or takes the default when nothing is stored, and keeps it in the cache.
        /// </summary>
        public static T GettingValue<T>(string key, ref T? value, T defaultValue = default) where T : struct
        {
            // A cache that holds a value wins even if the stored row has changed since, so a value
            // written to the store by other code is not seen here while the cache is filled.
            if (value.HasValue)
                return value.Value;

            // A null from the store is taken as "no row".
            var stored = DownloadData.GetSettingValue(key);
            // Conversion uses the invariant culture, the same as SettingValue, so a bool stored as
            // "True" reads back as true. A stored text that does not convert to T makes
            // Convert.ChangeType throw before the cache is assigned, so nothing is cached in that
            // case.
            value = stored == null ? defaultValue : (T)Convert.ChangeType(stored, typeof(T), CultureInfo.InvariantCulture);
            return value.Value;
        }

        /// <summary>
        /// An empty cache counts as not read, so callers may start from string.Empty; a stored
        /// empty text is returned as it is.
        /// </summary>
        public static string GettingValue(string key, ref string value, string defaultValue = null)
        {
            // Because of this test, a setting whose value is empty, whether stored empty or
            // defaulted to string.Empty, is looked up in the store again on every read, unlike
            // with the struct overload.
            if (!string.IsNullOrEmpty(value))
                return value;

            // When there is no row, defaultValue is cached and returned; it may itself be null.
            value = DownloadData.GetSettingValue(key) ?? defaultValue;
            return value;
        }

        /// <summary>
        /// Like GettingValue, but a missing or empty stored value is replaced by the default and
        /// the default is stored.
        /// </summary>
        public static string GettingValueAndSetIfEmpty(string key, ref string value, string defaultValue)
        {
            // Passing null as the default makes a missing row come back as null, so both a missing
            // row and an empty one reach the branch that writes defaultValue to the store and the
            // cache. For example, with no row and a default of "60", a row "60" is created and
            // returned.
            GettingValue(key, ref value, null);
            if (string.IsNullOrEmpty(value))
                SettingValue(key, defaultValue, ref value);

            return value;
        }

        /// <summary>
        /// Always writes, whatever the cache holds, and then updates the cache.
        /// </summary>
        public static void SettingValue<T>(string key, T value, ref T? cache) where T : struct
        {
            // Convert.ToString with the invariant culture gives "True"/"False" for bools and
            // culture-free digits for numbers, which are the forms GettingValue parses back. The
            // store is written before the cache.
            DownloadData.InsertOrUpdateSetting(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            cache = value;
        }

        public static void SettingValue(string key, string value, ref string cache)
        {
            // As in the struct overload, the store is written first. If InsertOrUpdateSetting
            // throws, the cached value is left as it was.
            DownloadData.InsertOrUpdateSetting(key, value);
            cache = value;
        }

        #endregion

        #region Folders

        /// <summary>
        /// Root of every default folder below, from the current user's profile.
        /// </summary>
        private static readonly string _userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\NF-e IXVETEC";

        /// <summary>
        /// Each setting pairs a cache field, null until the first get, with a property. The key
        /// text in the getter and the setter must match, or reads and writes reach different rows.
        /// </summary>
        private static string _dirNFeCert;
        /// <summary>
        /// With no row, the first read gives &lt;profile&gt;\NF-e IXVETEC\XML\NF-es, and that path
        /// stays cached for the rest of the process while the store still has no row.
        /// </summary>
        public static string DirNFeCert { get => GettingValue("DirNFeCert", ref _dirNFeCert, _userFolder + "\\XML\\NF-es"); set => SettingValue("DirNFeCert", value, ref _dirNFeCert); }

        private static string _dirDanfe;
        public static string DirDanfe { get => GettingValue("DirDanfe", ref _dirDanfe, _userFolder + "\\DANFES"); set => SettingValue("DirDanfe", value, ref _dirDanfe); }

        private static string _dirEvents;
        public static string DirEvents { get => GettingValue("DirEvents", ref _dirEvents, _userFolder + "\\XML\\Eventos"); set => SettingValue("DirEvents", value, ref _dirEvents); }

        private static string _dirCTe;
        public static string DirCTe { get => GettingValue("DirCTe", ref _dirCTe, _userFolder + "\\XML\\CT-es"); set => SettingValue("DirCTe", value, ref _dirCTe); }

        private static string _dirDacte;
        public static string DirDacte { get => GettingValue("DirDacte", ref _dirDacte, _userFolder + "\\DACTES"); set => SettingValue("DirDacte", value, ref _dirDacte); }

        private static string _dirNfCe;
        public static string DirNfCe { get => GettingValue("DirNfCe", ref _dirNfCe, _userFolder + "\\XML\\NFC-es"); set => SettingValue("DirNfCe", value, ref _dirNfCe); }

        private static string _dirDanfeNfce;
        public static string DirDanfeNfce { get => GettingValue("DirDanfeNfce", ref _dirDanfeNfce, _userFolder + "\\DANFES NFC-e"); set => SettingValue("DirDanfeNfce", value, ref _dirDanfeNfce); }

        private static string _dirSat;
        public static string DirSat { get => GettingValue("DirSat", ref _dirSat, _userFolder + "\\XML\\SAT"); set => SettingValue("DirSat", value, ref _dirSat); }

        private static string _dirNFSe;
        public static string DirNFSe { get => GettingValue("DirNFSe", ref _dirNFSe, _userFolder + "\\XML\\NFS-es"); set => SettingValue("DirNFSe", value, ref _dirNFSe); }

        private static string _dirNfseSp;
        public static string DirNfseSp { get => GettingValue("DirNfseSp", ref _dirNfseSp, _userFolder + "\\NFS-e SP"); set => SettingValue("DirNfseSp", value, ref _dirNfseSp); }

        private static string _dirXmlReport;
        public static string DirXmlReport { get => GettingValue("DirXmlReport", ref _dirXmlReport, _userFolder + "\\Relatorios"); set => SettingValue("DirXmlReport", value, ref _dirXmlReport); }

        private static string _manifestationPath;
        public static string ManifestationPath { get => GettingValue("ManifestationPath", ref _manifestationPath, _userFolder + "\\Manifestacao"); set => SettingValue("ManifestationPath", value, ref _manifestationPath); }

        /// <summary>
        /// Creates every download folder that does not exist yet; a folder that cannot be
        /// created is skipped.
        /// </summary>
        public static void CreatingFolders()
        {
            // Reading the properties here fills their caches from the store or from their
            // defaults, so a folder never set is created at its default path. The try sits inside
            // the loop, so one failing folder does not stop the others.
            foreach (var dir in new[] { DirNFeCert, DirDanfe, DirEvents, DirCTe, DirDacte, DirNfCe, DirDanfeNfce, DirSat, DirNFSe, DirNfseSp, DirXmlReport, ManifestationPath })
            {
                try
                {
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region Organization

        private static string _organizationNFe;
        /// <summary>
        /// Organization texts are sequences of segment names separated by backslashes. The defaults
        /// differ by document kind: NF-e starts from CNPJDest, CT-e from CNPJTom, and NFC-e and SAT
        /// from CNPJEmit, each followed by AnoEmissao and MesEmissao.
        /// </summary>
        public static string OrganizationNFe { get => GettingValue("OrganizationNFe", ref _organizationNFe, "\\CNPJDest\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationNFe", value, ref _organizationNFe); }

        private static string _organizationNFeCpf;
        public static string OrganizationNFeCpf { get => GettingValue("OrganizationNFeCpf", ref _organizationNFeCpf, "\\CNPJDest\\IEdest\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationNFeCpf", value, ref _organizationNFeCpf); }

        private static string _organizationNFeProcuration;
        /// <summary>
        /// The procuration variants only add a leading Procuracao segment to the matching default.
        /// </summary>
        public static string OrganizationNFeProcuration { get => GettingValue("OrganizationNFeProcuration", ref _organizationNFeProcuration, "\\Procuracao\\CNPJDest\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationNFeProcuration", value, ref _organizationNFeProcuration); }

        private static string _organizationDanfe;
        public static string OrganizationDanfe { get => GettingValue("OrganizationDanfe", ref _organizationDanfe, "\\CNPJDest\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationDanfe", value, ref _organizationDanfe); }

        private static string _organizationCTe;
        public static string OrganizationCTe { get => GettingValue("OrganizationCTe", ref _organizationCTe, "\\CNPJTom\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationCTe", value, ref _organizationCTe); }

        private static string _organizationCTeProcuration;
        public static string OrganizationCTeProcuration { get => GettingValue("OrganizationCTeProcuration", ref _organizationCTeProcuration, "\\Procuracao\\CNPJTom\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationCTeProcuration", value, ref _organizationCTeProcuration); }

        private static string _organizationDacte;
        public static string OrganizationDacte { get => GettingValue("OrganizationDacte", ref _organizationDacte, "\\CNPJTom\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationDacte", value, ref _organizationDacte); }

        private static string _organizationNFCe;
        public static string OrganizationNFCe { get => GettingValue("OrganizationNFCe", ref _organizationNFCe, "\\CNPJEmit\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationNFCe", value, ref _organizationNFCe); }

        private static string _organizationDanfeNfce;
        public static string OrganizationDanfeNfce { get => GettingValue("OrganizationDanfeNfce", ref _organizationDanfeNfce, "\\CNPJEmit\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationDanfeNfce", value, ref _organizationDanfeNfce); }

        private static string _organizationSat;
        /// <summary>
        /// SAT is the only default with a segment after the month, SerieSat.
        /// </summary>
        public static string OrganizationSat { get => GettingValue("OrganizationSat", ref _organizationSat, "\\CNPJEmit\\AnoEmissao\\MesEmissao\\SerieSat"); set => SettingValue("OrganizationSat", value, ref _organizationSat); }

        private static string _organizationNFSePrestad;
        /// <summary>
        /// NFS-e has separate patterns for the provider side and the taker side, each with a
        /// service segment before the year.
        /// </summary>
        public static string OrganizationNFSePrestad { get => GettingValue("OrganizationNFSePrestad", ref _organizationNFSePrestad, "\\CNPJPre\\ServPre\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationNFSePrestad", value, ref _organizationNFSePrestad); }

        private static string _organizationNFSeTomad;
        public static string OrganizationNFSeTomad { get => GettingValue("OrganizationNFSeTomad", ref _organizationNFSeTomad, "\\CNPJTom\\ServTom\\AnoEmissao\\MesEmissao"); set => SettingValue("OrganizationNFSeTomad", value, ref _organizationNFSeTomad); }

        private static bool? _saveDirWithMonthName;
        /// <summary>
        /// Bool settings are stored as "True" or "False" texts and fall back to the given default
        /// while no row exists.
        /// </summary>
        public static bool SaveDirWithMonthName { get => GettingValue("SaveDirWithMonthName", ref _saveDirWithMonthName, false); set => SettingValue("SaveDirWithMonthName", value, ref _saveDirWithMonthName); }

        private static bool? _prefixDestinatarioInCnpj;
        public static bool PrefixDestinatarioInCnpj { get => GettingValue("PrefixDestinatarioInCnpj", ref _prefixDestinatarioInCnpj, false); set => SettingValue("PrefixDestinatarioInCnpj", value, ref _prefixDestinatarioInCnpj); }

        private static bool? _saveXmlByNumNFe;
        public static bool SaveXmlByNumNFe { get => GettingValue("SaveXmlByNumNFe", ref _saveXmlByNumNFe, false); set => SettingValue("SaveXmlByNumNFe", value, ref _saveXmlByNumNFe); }

        private static bool? _enableCreateFolderSaveEvents;
        /// <summary>
        /// Bound to the "Desativar Organização dos Eventos" box: when true every event goes
        /// straight into DirEvents.
        /// </summary>
        public static bool EnableCreateFolderSaveEvents { get => GettingValue("EnableCreateFolderSaveEvents", ref _enableCreateFolderSaveEvents, false); set => SettingValue("EnableCreateFolderSaveEvents", value, ref _enableCreateFolderSaveEvents); }

        #endregion

        #region Download

        private static bool? _consultNFesByCertActive;
        /// <summary>
        /// This switch, DownloadXmlsActive and IgnoreAlreadyDownloadedXmlKeys default to true, so
        /// they stay on until a row holding "False" is written.
        /// </summary>
        public static bool ConsultNFesByCertActive { get => GettingValue("ConsultNFesByCertActive", ref _consultNFesByCertActive, true); set => SettingValue("ConsultNFesByCertActive", value, ref _consultNFesByCertActive); }

        private static bool? _downloadXmlsActive;
        public static bool DownloadXmlsActive { get => GettingValue("DownloadXmlsActive", ref _downloadXmlsActive, true); set => SettingValue("DownloadXmlsActive", value, ref _downloadXmlsActive); }

        private static bool? _saveXmlOnCloud;
        public static bool SaveXmlOnCloud { get => GettingValue("SaveXmlOnCloud", ref _saveXmlOnCloud, false); set => SettingValue("SaveXmlOnCloud", value, ref _saveXmlOnCloud); }

        private static bool? _ignoreAlreadyDownloadedXmlKeys;
        public static bool IgnoreAlreadyDownloadedXmlKeys { get => GettingValue("IgnoreAlreadyDownloadedXmlKeys", ref _ignoreAlreadyDownloadedXmlKeys, true); set => SettingValue("IgnoreAlreadyDownloadedXmlKeys", value, ref _ignoreAlreadyDownloadedXmlKeys); }

        private static bool? _makeDownloadOfCancelledNFe;
        public static bool MakeDownloadOfCancelledNFe { get => GettingValue("MakeDownloadOfCancelledNFe", ref _makeDownloadOfCancelledNFe, false); set => SettingValue("MakeDownloadOfCancelledNFe", value, ref _makeDownloadOfCancelledNFe); }

        private static bool? _moveTransportNFesActive;
        public static bool MoveTransportNFesActive { get => GettingValue("MoveTransportNFesActive", ref _moveTransportNFesActive, false); set => SettingValue("MoveTransportNFesActive", value, ref _moveTransportNFesActive); }

        private static bool? _skipTransportNFesActive;
        public static bool SkipTransportNFesActive { get => GettingValue("SkipTransportNFesActive", ref _skipTransportNFesActive, false); set => SettingValue("SkipTransportNFesActive", value, ref _skipTransportNFesActive); }

        private static string _intervalInMinutesOfConsultNFeCert;
        /// <summary>
        /// Kept as text, not as a number; the default is "60".
        /// </summary>
        public static string IntervalInMinutesOfConsultNFeCert { get => GettingValue("IntervalInMinutesOfConsultNFeCert", ref _intervalInMinutesOfConsultNFeCert, "60"); set => SettingValue("IntervalInMinutesOfConsultNFeCert", value, ref _intervalInMinutesOfConsultNFeCert); }

        private static string _daysToGetSat;
        /// <summary>
        /// One of the texts of the retroactive SAT combo, e.g. "30 dias".
        /// </summary>
        public static string DaysToGetSat { get => GettingValue("DaysToGetSat", ref _daysToGetSat, "30 dias"); set => SettingValue("DaysToGetSat", value, ref _daysToGetSat); }

        private static string _manifestationIdLotControl;
        /// <summary>
        /// Settings with a string.Empty default, like this one and the e-mail, SMTP and service
        /// texts below, go back to the store on every read until a non-empty value is set, since an
        /// empty cache counts as unread.
        /// </summary>
        public static string ManifestationIdLotControl { get => GettingValue("ManifestationIdLotControl", ref _manifestationIdLotControl, string.Empty); set => SettingValue("ManifestationIdLotControl", value, ref _manifestationIdLotControl); }

        private static bool? _enableNotification;
        public static bool EnableNotification { get => GettingValue("EnableNotification", ref _enableNotification, false); set => SettingValue("EnableNotification", value, ref _enableNotification); }

        private static string _dateViewNotification;
        /// <summary>
        /// One of the day texts of the notification combo ("seg" … "dom").
        /// </summary>
        public static string DateViewNotification { get => GettingValue("DateViewNotification", ref _dateViewNotification, "seg"); set => SettingValue("DateViewNotification", value, ref _dateViewNotification); }

        private static string _emailToSendNotice;
        public static string EmailToSendNotice { get => GettingValue("EmailToSendNotice", ref _emailToSendNotice, string.Empty); set => SettingValue("EmailToSendNotice", value, ref _emailToSendNotice); }

        private static string _emailToSendNFe;
        public static string EmailToSendNFe { get => GettingValue("EmailToSendNFe", ref _emailToSendNFe, string.Empty); set => SettingValue("EmailToSendNFe", value, ref _emailToSendNFe); }

        private static bool? _bkpCertsAutomatic;
        public static bool BkpCertsAutomatic { get => GettingValue("BkpCertsAutomatic", ref _bkpCertsAutomatic, false); set => SettingValue("BkpCertsAutomatic", value, ref _bkpCertsAutomatic); }

        private static string _deviceName;
        /// <summary>
        /// The default is the machine name at the first read without a row. It is cached but not
        /// stored, so it follows the machine until a setter writes it.
        /// </summary>
        public static string DeviceName { get => GettingValue("DeviceName", ref _deviceName, Environment.MachineName); set => SettingValue("DeviceName", value, ref _deviceName); }

        #endregion

        #region DANFE

        private static bool? _generateDanfeAfterDownload;
        public static bool GenerateDanfeAfterDownload { get => GettingValue("GenerateDanfeAfterDownload", ref _generateDanfeAfterDownload, false); set => SettingValue("GenerateDanfeAfterDownload", value, ref _generateDanfeAfterDownload); }

        private static bool? _printDanfeAfterDownload;
        public static bool PrintDanfeAfterDownload { get => GettingValue("PrintDanfeAfterDownload", ref _printDanfeAfterDownload, false); set => SettingValue("PrintDanfeAfterDownload", value, ref _printDanfeAfterDownload); }

        private static string _printerOfPDFName;
        public static string PrinterOfPDFName { get => GettingValue("PrinterOfPDFName", ref _printerOfPDFName, string.Empty); set => SettingValue("PrinterOfPDFName", value, ref _printerOfPDFName); }

        #endregion

        #region SMTP

        private static bool? _useSmtpSettings;
        public static bool UseSmtpSettings { get => GettingValue("UseSmtpSettings", ref _useSmtpSettings, false); set => SettingValue("UseSmtpSettings", value, ref _useSmtpSettings); }

        private static string _hostSmtp;
        public static string HostSmtp { get => GettingValue("HostSmtp", ref _hostSmtp, string.Empty); set => SettingValue("HostSmtp", value, ref _hostSmtp); }

        private static string _portSmtp;
        /// <summary>
        /// The port is held as text like the other SMTP fields; nothing here checks that it is a
        /// number.
        /// </summary>
        public static string PortSmtp { get => GettingValue("PortSmtp", ref _portSmtp, string.Empty); set => SettingValue("PortSmtp", value, ref _portSmtp); }

        private static string _fromSmtp;
        public static string FromSmtp { get => GettingValue("FromSmtp", ref _fromSmtp, string.Empty); set => SettingValue("FromSmtp", value, ref _fromSmtp); }

        private static string _userNameSmtp;
        public static string UserNameSmtp { get => GettingValue("UserNameSmtp", ref _userNameSmtp, string.Empty); set => SettingValue("UserNameSmtp", value, ref _userNameSmtp); }

        private static string _passwordSmtp;
        public static string PasswordSmtp { get => GettingValue("PasswordSmtp", ref _passwordSmtp, string.Empty); set => SettingValue("PasswordSmtp", value, ref _passwordSmtp); }

        private static bool? _useSslSmtp;
        public static bool UseSslSmtp { get => GettingValue("UseSslSmtp", ref _useSslSmtp, false); set => SettingValue("UseSslSmtp", value, ref _useSslSmtp); }

        #endregion

        #region Service

        private static bool? _startAsService;
        public static bool StartAsService { get => GettingValue("StartAsService", ref _startAsService, false); set => SettingValue("StartAsService", value, ref _startAsService); }

        private static string _userStartAsService;
        public static string UserStartAsService { get => GettingValue("UserStartAsService", ref _userStartAsService, string.Empty); set => SettingValue("UserStartAsService", value, ref _userStartAsService); }

        private static string _passwordStartAsService;
        public static string PasswordStartAsService { get => GettingValue("PasswordStartAsService", ref _passwordStartAsService, string.Empty); set => SettingValue("PasswordStartAsService", value, ref _passwordStartAsService); }

        #endregion

        #region Per certificate

        /// <summary>
        /// Which documents are downloaded for a certificate; "{cnpj}.sat" keys hold Sat when the
        /// SAT portal is consulted for it.
        /// </summary>
        public static EnumDocumentTypesToList GettingCertificateDocumentTypesToList(string cnpj)
        {
            // The local cache starts empty, so every call reads the store under the key
            // "{cnpj}.DocumentTypesToList". Without a row, the default is the text of All.
            // Enum.Parse turns the stored text back into the enum and throws on a text that is
            // neither a member name nor a number.
            var value = string.Empty;
            GettingValue(cnpj + ".DocumentTypesToList", ref value, EnumDocumentTypesToList.All.ToString());
            return (EnumDocumentTypesToList)Enum.Parse(typeof(EnumDocumentTypesToList), value);
        }

        public static void SettingCertificateDocumentTypesToList(string cnpj, EnumDocumentTypesToList documentTypes)
        {
            var value = string.Empty;
            // The local cache is thrown away. Only the row written under the same key matters, and
            // the getter above reads it on its next call.
            SettingValue(cnpj + ".DocumentTypesToList", documentTypes.ToString(), ref value);
        }

        /// <summary>
        /// First issue date consulted for a certificate, as a date text; 90 days back when none is
        /// set.
        /// </summary>
        public static string GettingCertificateRetroactiveDate(string cnpj)
        {
            var value = string.Empty;
            // The default is worked out on each call as 90 days before the current moment,
            // formatted by ToShortDateString in the current culture. It is not stored, so without
            // a row the returned date moves forward day by day.
            return GettingValue(cnpj + ".RetroactiveDate", ref value, DateTime.Now.AddDays(-90).ToShortDateString());
        }

        public static void SettingCertificateRetroactiveDate(string cnpj, string date)
        {
            var value = string.Empty;
            SettingValue(cnpj + ".RetroactiveDate", date, ref value);
        }

        public static string GettingCertificateEmail(string cnpj)
        {
            var value = string.Empty;
            // A missing row and a stored empty e-mail both give an empty text.
            return GettingValue(cnpj + ".Email", ref value, string.Empty);
        }

        public static void SettingCertificateEmail(string cnpj, string email)
        {
            var value = string.Empty;
            SettingValue(cnpj + ".Email", email, ref value);
        }

        public static bool GettingCnpjIntegrationContabilSefazRs(string cnpj)
        {
            // A null local cache forces a read from the store. Without a row the result is false,
            // and a stored text that does not convert to bool throws.
            bool? value = null;
            return GettingValue(cnpj + ".IntegrationContabilSefazRs", ref value, false);
        }

        #endregion
    }
}
