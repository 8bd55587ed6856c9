/*
 * Manages named settings stored in the context's Settings set. Reads go through one cached
 * dictionary of all settings, keyed by trimmed lower-case name. Add, update and delete save to the
 * context and then drop that cache entry, so the next lookup reloads from the database. SetParam
 * chooses between adding and updating. The typed getters parse the stored strings as booleans or
 * en-US decimals and fall back to defaults when a setting is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Data;
using Logic.Cache;
using Logic.Utils;

namespace Logic.Setting
{
    public class SettingService : ISettingService
    {
        /// <summary>
        /// Every query and save in this class goes through this one context instance, which the
        /// caller supplies.
        /// </summary>
        private readonly ZalvetiaEntities context;
        /// <summary>
        /// The all-settings dictionary is cached under this key, and the same key is removed after
        /// each write.
        /// </summary>
        private const string SETTINGS_ALL_KEY = "Zalvetia.setting.all";

        public SettingService(ZalvetiaEntities Context)
        {
            context = Context;
        }

        /// <summary>
        /// Keeps the stored description when the setting already exists; a new setting gets an
        /// empty description.
        /// </summary>
        public Data.Setting SetParam(string name, string value)
        {
            Data.Setting setting = GetSettingByName(name);
            if (setting != null)
            {
                return SetParam(name, value, setting.Description);
            }
            return SetParam(name, value, string.Empty);
        }

        public Data.Setting SetParam(string name, string value, string description)
        {
            Data.Setting setting = GetSettingByName(name);
            if (setting != null)
            {
                // Lookup is trimmed and case-insensitive, so a name that differs only in case
                // still matches. For example, with "Site.Title" stored, SetParam("site.title",
                // ...) finds it, the names differ, and the update renames it to "site.title". When
                // nothing differs, no save happens.
                if (setting.Name != name || setting.Value != value || setting.Description != description)
                {
                    setting = UpdateSetting(setting.SettingID, name, value, description);
                }
            }
            else
            {
                setting = AddSetting(name, value, description);
            }
            return setting;
        }

        public Data.Setting GetSettingById(int settingId)
        {
            // An id of zero returns null without querying.
            if (settingId == 0)
            {
                return null;
            }

            return context.Settings.Where(s => s.SettingID == settingId).FirstOrDefault();
        }

        public void DeleteSetting(int settingId)
        {
            Data.Setting setting = GetSettingById(settingId);
            if (setting == null)
            {
                return;
            }

            // Attach is called before Remove, so the entity is tracked by this context even if it
            // came from the cached dictionary.
            context.Settings.Attach(setting);
            context.Settings.Remove(setting);
            context.SaveChanges();
            if (CacheEnabled)
            {
                CofreStaticCache.RemoveByPattern(SETTINGS_ALL_KEY);
            }
        }

        public Dictionary<string, Data.Setting> GetAllSettings()
        {
            string key = SETTINGS_ALL_KEY;
            // The cache is read before CacheEnabled is checked, but a cached value is only used
            // when caching is on.
            object cachedSettings = CofreStaticCache.Get(key);
            if (CacheEnabled && (cachedSettings != null))
            {
                return (Dictionary<string, Data.Setting>)cachedSettings;
            }
            // Keys are the lower-cased names, matching the lookup in GetSettingByName.
            // ToDictionary throws if two names differ only in case.
            Dictionary<string, Data.Setting> dictionary = context.Settings.OrderBy<Data.Setting, string>(s => s.Name).ToDictionary<Data.Setting, string>(s => s.Name.ToLowerInvariant());
            if (CacheEnabled)
            {
                // The dictionary is cached with an absolute UTC time three minutes ahead, so rows
                // changed outside this class can be stale until then.
                CofreStaticCache.Max(key, dictionary, null, DateTime.UtcNow.AddMinutes(3));
            }
            return dictionary;
        }

        public Data.Setting AddSetting(string name, string value, string description)
        {
            // Null inputs are normalized and name and value pass through length helpers with
            // limits 200 and 2000; description has no length limit here.
            name = Common.EnsureNotNull(name);
            name = Common.EnsureMaximumLength(name, 200);

            value = Common.EnsureNotNull(value);
            value = Common.EnsureMaximumLength(value, 2000);

            description = Common.EnsureNotNull(description);

            Data.Setting setting = context.Settings.Create();
            setting.Name = name;
            setting.Value = value;
            setting.Description = description;
            context.Settings.Add(setting);
            context.SaveChanges();
            if (CacheEnabled)
            {
                CofreStaticCache.RemoveByPattern(SETTINGS_ALL_KEY);
            }

            return setting;
        }

        public Data.Setting UpdateSetting(int settingId, string name, string value, string description)
        {
            name = Common.EnsureNotNull(name);
            name = Common.EnsureMaximumLength(name, 200);

            value = Common.EnsureNotNull(value);
            value = Common.EnsureMaximumLength(value, 2000);

            description = Common.EnsureNotNull(description);

            Data.Setting setting = GetSettingById(settingId);

            if (setting == null)
            {
                return null;
            }

            // The setting may come from the cache, so it is attached before its fields change,
            // letting SaveChanges see the edits.
            context.Settings.Attach(setting);
            setting.Name = name;
            setting.Value = value;
            setting.Description = description;
            context.SaveChanges();

            if (CacheEnabled)
            {
                CofreStaticCache.RemoveByPattern(SETTINGS_ALL_KEY);
            }

            return setting;
        }

        public Data.Setting UpdateSetting(string name, string value, string description)
        {
            name = Common.EnsureNotNull(name);
            name = Common.EnsureMaximumLength(name, 200);

            value = Common.EnsureNotNull(value);
            value = Common.EnsureMaximumLength(value, 2000);

            description = Common.EnsureNotNull(description);

            // Lookup is by the normalized name, so the same name is written back. This overload
            // can only change value and description, plus the name's casing.
            Data.Setting setting = GetSettingByName(name);

            if (setting == null)
            {
                return null;
            }

            context.Settings.Attach(setting);
            setting.Name = name;
            setting.Value = value;
            setting.Description = description;
            context.SaveChanges();

            if (CacheEnabled)
            {
                CofreStaticCache.RemoveByPattern(SETTINGS_ALL_KEY);
            }

            return setting;
        }

        public bool GetSettingValueBoolean(string name)
        {
            return GetSettingValueBoolean(name, false);
        }

        public bool GetSettingValueBoolean(string name, bool defaultValue)
        {
            string setting = GetSettingValueBool(name);
            if (!String.IsNullOrEmpty(setting))
            {
                // Boolean.Parse accepts only "true" or "false", in any case and with surrounding
                // whitespace; any other stored text throws FormatException.
                return Boolean.Parse(setting);
            }
            return defaultValue;
        }

        public string GetSettingValue(string name)
        {
            Data.Setting setting = GetSettingByName(name);
            if (setting != null)
            {
                return setting.Value;
            }

            // A missing setting returns the name itself rather than null. The defaulting overloads
            // below depend on this.
            return name;
        }

        public string GetSettingValueBool(string name)
        {
            Data.Setting setting = GetSettingByName(name);
            if (setting != null)
            {
                return setting.Value;
            }

            // A missing setting returns an empty string, which GetSettingValueBoolean treats as
            // absent.
            return string.Empty;
        }

        public Data.Setting GetSettingByName(string name)
        {
            // Null or empty names return null without loading the dictionary.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            name = name.Trim().ToLowerInvariant();
            Dictionary<string, Data.Setting> allSettings = GetAllSettings();
            if (allSettings.ContainsKey(name))
            {
                return allSettings[name];
            }

            return null;
        }
        public bool CacheEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Both list overloads query the database directly and bypass the cache.
        /// </summary>
        public List<Data.Setting> GetAllSettingsToList()
        {
            return context.Settings.OrderBy(s => s.Name).ToList();
        }

        public List<Data.Setting> GetAllSettingsToList(string startWith)
        {
            return context.Settings.Where(s => s.Name.StartsWith(startWith)).OrderBy(s => s.Name).ToList();
        }

        public string GetSettingValue(string name, string defaultValue)
        {
            string setting = GetSettingValue(name);
            // The name comes back when a setting is missing, so a result equal to the name means
            // absent. A stored value that equals its own name also yields the default: setting "x"
            // with value "x" returns defaultValue.
            if (!String.IsNullOrEmpty(setting) && setting != name)
            {
                return setting;
            }
            return defaultValue;
        }

        public Decimal GetSettingValueDecimalNative(string name)
        {
            return GetSettingValueDecimalNative(name, Decimal.Zero);
        }

        public Decimal GetSettingValueDecimalNative(string name, Decimal defaultValue)
        {
            string setting = GetSettingValue(name);
            if (!String.IsNullOrEmpty(setting) && setting != name)
            {
                // Parsing with en-US culture matches SetParamNative, so "1234.5" reads as 1234.5
                // whatever the current culture. Text that is not a valid number throws.
                return Decimal.Parse(setting, new System.Globalization.CultureInfo("en-US"));
            }
            return defaultValue;
        }
        public Data.Setting SetParamNative(string name, Decimal value)
        {
            return SetParamNative(name, value, string.Empty);
        }

        public Data.Setting SetParamNative(string name, Decimal value, string description)
        {
            // Formats with en-US culture so the text parses back in GetSettingValueDecimalNative;
            // 1234.5m is stored as "1234.5".
            string valueText = value.ToString(new System.Globalization.CultureInfo("en-US"));
            return SetParam(name, valueText, description);
        }
    }
}
