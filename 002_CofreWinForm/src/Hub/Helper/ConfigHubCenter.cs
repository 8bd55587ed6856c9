using CofreWinForm.DownloadCenter;
using CofreWinForm.Hub.Data;
using System;
using System.Collections.Generic;
using System.IO;

namespace CofreWinForm.Hub.Helper
{
    /// <summary>
    /// Settings of the Hub. They share the download centre's store (ConfigDownCenter); the Hub's
    /// keys start with "Setting.".
    /// </summary>
    public static class ConfigHubCenter
    {
        public static T GettingValue<T>(string key, ref T? value, T defaultValue = default) where T : struct
            => ConfigDownCenter.GettingValue(key, ref value, defaultValue);

        public static string GettingValue(string key, ref string value, string defaultValue = null)
            => ConfigDownCenter.GettingValue(key, ref value, defaultValue);

        public static string GettingValueAndSetIfEmpty(string key, ref string value, string defaultValue)
            => ConfigDownCenter.GettingValueAndSetIfEmpty(key, ref value, defaultValue);

        public static void SettingValue<T>(string key, T value, ref T? cache) where T : struct
            => ConfigDownCenter.SettingValue(key, value, ref cache);

        public static void SettingValue(string key, string value, ref string cache)
            => ConfigDownCenter.SettingValue(key, value, ref cache);

        /// <summary>
        /// The app types the interface combo offers, keyed by the value HubDataConfig.AppType
        /// stores; the order is the combo's (Hub, NF-e, both).
        /// </summary>
        public static List<KeyValuePair<string, string>> AppSettings => new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("Hub", "Hub"),
            new KeyValuePair<string, string>("Nfe", "NF-e IXVETEC"),
            new KeyValuePair<string, string>("HubNfe", "Hub + NF-e IXVETEC")
        };

        public static EnumAppType AppTypeSettings
        {
            get
            {
                switch (HubDataConfig.AppType)
                {
                    case "Hub":
                        return EnumAppType.Hub;
                    case "Nfe":
                        return EnumAppType.Nfe;
                    default:
                        return EnumAppType.NfeHub;
                }
            }
        }

        /// <summary>
        /// Creates the Hub's download folders and the folder of its download log that do not exist
        /// yet; a folder that cannot be created is skipped.
        /// </summary>
        public static void CreatingFolders()
        {
            foreach (var dir in new[] { HubDataConfig.PathNfe, HubDataConfig.PathDanfeNfe, HubDataConfig.PathCte, HubDataConfig.PathDacteCte, HubDataConfig.PathCfe,
                         HubDataConfig.PathNfce, HubDataConfig.PathDanfeNfce, HubDataConfig.PathNfse, HubDataConfig.PathEvent,
                         Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre\\DownloadCenter" })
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
    }
}
