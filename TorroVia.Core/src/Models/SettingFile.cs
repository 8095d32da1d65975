using System;
using System.Collections.Generic;
using System.IO;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// A settings file whose text is loaded once; every successful write replaces that text, so
    /// several edits on one instance build on each other.
    /// </summary>
    public abstract class SettingFile : ISettingFile
    {
        protected readonly ICytaLin _log;
        private string _content;

        public string FullPath { get; }
        public bool ContentLoaded { get; private set; }

        protected SettingFile(string fullPath, ICytaLin log, FileContent fileContent)
        {
            FullPath = fullPath;
            _log = log;
            _content = fileContent?.Content ?? string.Empty;
            ContentLoaded = fileContent?.IsLoaded == true;
        }

        public string LoadContent() => _content;

        protected bool WriteNewContentToSettingFile(string newContent)
        {
            try
            {
                File.WriteAllText(FullPath, newContent);
                _content = newContent;
                ContentLoaded = true;
                return true;
            }
            catch (Exception e)
            {
                _log?.Error($"Could not save setting file {FullPath}", e);
                return false;
            }
        }

        public abstract bool ReadBoolSetting(string settingName, bool fallbackValue);
        public abstract int ReadIntSetting(string settingName, int fallbackValue);
        public abstract long ReadLongSetting(string settingName, long fallbackValue);
        public abstract string ReadStringSetting(string settingName, string fallbackValue);
        public abstract IEnumerable<string> ReadValuesFromArray(string path, string arrayPath);
        public abstract bool WriteBoolSetting(string settingName, bool value);
        public abstract bool WriteIntSetting(string settingName, int value);
        public abstract bool WriteStringSetting(string settingName, string value);
        public abstract bool RemoveSetting(string settingName);
        public abstract bool RemoveValueFromArray(string path, string value);
    }
}
