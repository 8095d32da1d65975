/*
 * Reads and edits one profile's prefs.js as text. The content is loaded once at construction, and
 * every read or write runs GeckoPreferencesHelper on the content returned by LoadContent. Each
 * write builds a complete new file string and passes it to WriteNewContentToSettingFile, so every
 * call rewrites the whole file. Array operations do not apply to this format and throw
 * NotSupportedException.
 */
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Gecko.Helpers;
using CytaLin.Commons.Interfaces;
using System;
using System.Collections.Generic;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Setting file backed by a Gecko preferences file (prefs.js).
    /// </summary>
    /// <seealso cref="SettingFile" />
    public sealed class GeckoSettingFile : SettingFile
    {
        /// <summary>
        /// The file content is loaded before the base class is built, and a load that fails is what
        /// later leaves ContentLoaded false.
        /// </summary>
        public GeckoSettingFile(string fullPath, ICytaLin log) : base(fullPath, log, FileHelper.LoadFileContent(fullPath, log))
        { }

        public bool DeleteSettingsStringByPattern(string pattern)
        {
            // Unlike WriteSetting, this method and InsertSettingsString do not catch exceptions,
            // so helper errors reach the caller.
            return WriteNewContentToSettingFile(GeckoPreferencesHelper.DeleteSettingsStringByPattern(LoadContent(), pattern));
        }

        public List<string> GetGeckoSettingStringsByPattern(string pattern)
        {
            return GeckoPreferencesHelper.GetSettingStringsByPattern(LoadContent(), pattern);
        }

        public bool InsertSettingsString(List<string> settingsStrings)
        {
            return WriteNewContentToSettingFile(GeckoPreferencesHelper.InsertSettingsString(LoadContent(), settingsStrings));
        }
        #region ISettingFile
        public override bool ReadBoolSetting(string settingName, bool fallbackValue)
        {
            return GeckoPreferencesHelper.GetBoolSettingValue(LoadContent(), settingName, fallbackValue);
        }

        public override int ReadIntSetting(string settingName, int fallbackValue)
        {
            return GeckoPreferencesHelper.GetIntSettingValue(LoadContent(), settingName, fallbackValue);
        }

        public override long ReadLongSetting(string settingName, long fallbackValue)
        {
            return GeckoPreferencesHelper.GetLongSettingValue(LoadContent(), settingName, fallbackValue);
        }

        public override string ReadStringSetting(string settingName, string fallbackValue)
        {
            return GeckoPreferencesHelper.GetStringSettingValue(LoadContent(), settingName, fallbackValue);
        }

        public override bool RemoveValueFromArray(string path, string value)
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<string> ReadValuesFromArray(string path, string arrayPath)
        {
            throw new NotSupportedException();
        }

        public override bool RemoveSetting(string settingName)
        {
            // Removal reuses the pattern deletion, with the setting name itself as the pattern.
            return WriteNewContentToSettingFile(GeckoPreferencesHelper.DeleteSettingsStringByPattern(LoadContent(), settingName));
        }

        public override bool WriteBoolSetting(string settingName, bool value)
        {
            // bool.ToString gives True or False, and lowering it gives the true and false literals
            // written into prefs.js.
            return WriteSetting(settingName, value.ToString().ToLower());
        }

        public override bool WriteIntSetting(string settingName, int value)
        {
            // Lowering changes nothing for integer text such as 15000 or -1; it only keeps this
            // path the same as the bool writer.
            return WriteSetting(settingName, value.ToString().ToLower());
        }

        public override bool WriteStringSetting(string settingName, string value)
        {
            // Strings are written wrapped in double quotes, so the value abc is passed on as
            // "abc".
            return WriteSetting(settingName, $"\"{value}\"");
        }

        #region helper methods

        /// <summary>
        /// All typed writes go through this method. Any exception from building or writing the new
        /// content is logged with the file path and reported as false instead of being thrown.
        /// </summary>
        private bool WriteSetting(string settingName, object value)
        {
            try
            {
                var newSettingsFileString = GeckoPreferencesHelper.GetNewSettingFileString(LoadContent(), settingName, value);
                return WriteNewContentToSettingFile(newSettingsFileString);
            }
            catch (Exception e)
            {
                _log?.Error($@"Could not write setting file ({FullPath})", e);
                return false;
            }
        }

        #endregion
        #endregion
    }
}
