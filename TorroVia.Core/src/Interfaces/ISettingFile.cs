using System.Collections.Generic;

namespace TorroVia.Core.Interfaces
{
    /// <summary>
    /// A browser file holding settings (prefs.js, a JSON Preferences file). Reads give the fallback
    /// when the setting is missing; writes return whether the file was saved.
    /// </summary>
    public interface ISettingFile
    {
        string FullPath { get; }
        string LoadContent();

        bool ReadBoolSetting(string settingName, bool fallbackValue = false);
        int ReadIntSetting(string settingName, int fallbackValue);
        long ReadLongSetting(string settingName, long fallbackValue);
        string ReadStringSetting(string prefName, string defaultValue = null);
        IEnumerable<string> ReadValuesFromArray(string path, string arrayPath = null);

        bool WriteBoolSetting(string settingName, bool value);
        bool WriteIntSetting(string settingName, int value);
        bool WriteStringSetting(string settingName, string value);
        bool RemoveSetting(string settingName);
        bool RemoveValueFromArray(string path, string value);
    }
}
