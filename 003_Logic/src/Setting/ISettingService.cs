/*
 * Declares the settings store the other services rely on: reads of a named setting as text,
 * boolean or decimal, each with an overload taking a default; writes by name through SetParam or
 * SetParamNative; and add, update, delete and listing of settings by id, name or name prefix.
 */
using System;
using System.Collections.Generic;

namespace Logic.Setting
{
    /// <summary>
    /// Named settings of the Settings table, read through a three-minute cache.
    /// </summary>
    public interface ISettingService
    {
        Data.Setting SetParam(string name, string value);
        Data.Setting SetParam(string name, string value, string description);
        Data.Setting GetSettingById(int settingId);
        void DeleteSetting(int settingId);
        Dictionary<string, Data.Setting> GetAllSettings();
        Data.Setting AddSetting(string name, string value, string description);
        Data.Setting UpdateSetting(int settingId, string name, string value, string description);
        Data.Setting UpdateSetting(string name, string value, string description);
        bool GetSettingValueBoolean(string name);
        bool GetSettingValueBoolean(string name, bool defaultValue);
        /// <summary>
        /// The reader that Encryption and CustomerService use for key material, error messages and
        /// links.
        /// </summary>
        string GetSettingValue(string name);
        string GetSettingValue(string name, string defaultValue);
        string GetSettingValueBool(string name);
        Data.Setting GetSettingByName(string name);
        bool CacheEnabled { get; }
        List<Data.Setting> GetAllSettingsToList();
        List<Data.Setting> GetAllSettingsToList(string startWith);
        Decimal GetSettingValueDecimalNative(string name);
        Decimal GetSettingValueDecimalNative(string name, Decimal defaultValue);
        Data.Setting SetParamNative(string name, Decimal value);
        Data.Setting SetParamNative(string name, Decimal value, string description);
    }
}
