using System;
using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Helpers
{
    /// <summary>
    /// Reads a setting from every profile settings file of a browser, and writes it to all of
    /// them. A read gives null when there is no file, a file cannot be read, or the files
    /// disagree; a write is true when every file was saved.
    /// </summary>
    public static class ProfileSettingHelper
    {
        public static bool? GetBoolSettingValueFromAllProfileSettingFiles(IBrowser browser, string settingName, bool fallbackValue = false)
        {
            return GetCommonValue(browser, file => (bool?)file.ReadBoolSetting(settingName, fallbackValue));
        }

        public static int? GetIntSettingValueFromAllProfileSettingFiles(IBrowser browser, string settingName, int fallbackValue)
        {
            return GetCommonValue(browser, file => (int?)file.ReadIntSetting(settingName, fallbackValue));
        }

        public static string GetStringSettingValueFromAllProfileSettingFiles(IBrowser browser, string settingName, string fallbackValue)
        {
            return GetCommonValue(browser, file => file.ReadStringSetting(settingName, fallbackValue));
        }

        public static bool WriteBoolSettingToAllProfileSettingFiles(IBrowser browser, string settingName, bool value)
        {
            return WriteToAll(browser, file => file.WriteBoolSetting(settingName, value));
        }

        public static bool WriteIntSettingToAllProfileSettingFiles(IBrowser browser, string settingName, int value)
        {
            return WriteToAll(browser, file => file.WriteIntSetting(settingName, value));
        }

        public static bool WriteStringSettingToAllProfileSettingFiles(IBrowser browser, string settingName, string value)
        {
            return WriteToAll(browser, file => file.WriteStringSetting(settingName, value));
        }

        private static T GetCommonValue<T>(IBrowser browser, Func<ISettingFile, T> read)
        {
            try
            {
                var values = browser.GetAllProfileSettingFiles().Select(read).Distinct().ToList();
                return values.Count == 1 ? values[0] : default;
            }
            catch (Exception)
            {
                // a value the file format cannot parse
                return default;
            }
        }

        private static bool WriteToAll(IBrowser browser, Func<ISettingFile, bool> write)
        {
            var success = true;
            foreach (var file in browser.GetAllProfileSettingFiles())
            {
                success &= write(file);
            }

            return success;
        }
    }
}
