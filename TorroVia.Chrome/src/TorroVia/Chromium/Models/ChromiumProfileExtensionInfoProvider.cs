using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chromium.Models
{
    /// <summary>
    /// Reads a Chromium profile's extensions from its Preferences and Secure Preferences files,
    /// under extensions.settings: installed when it has an install time, active when its state is
    /// on.
    /// </summary>
    public sealed class ChromiumProfileExtensionInfoProvider : IExtensionInfoProvider
    {
        private const string _preferenceFileName = "Preferences";
        private const string _securePreferenceFileName = "Secure Preferences";

        private readonly ICytaLin _log;
        private readonly BrowserType _browserType;

        // Preferences first, then Secure Preferences; opened on the first question, since every
        // listing of the profiles builds a provider.
        private readonly Lazy<List<ISettingFile>> _prefs;

        public ChromiumProfileExtensionInfoProvider(string profilePath, BrowserType browserType, ICytaLin log)
        {
            _log = log;
            _browserType = browserType;
            _prefs = new Lazy<List<ISettingFile>>(() => [
                new ChromiumSettingFile(Path.Combine(profilePath, _preferenceFileName), _log),
                new ChromiumSettingFile(Path.Combine(profilePath, _securePreferenceFileName), _log),
            ]);
        }

        public BrowserType GetBrowserType()
        {
            return _browserType;
        }

        public string GetExtensionName(string extensionId)
        {
            var path = $"extensions.settings.{extensionId}.manifest.name";
            return _prefs.Value[0].ReadStringSetting(path, null) ?? _prefs.Value[1].ReadStringSetting(path, null);
        }

        public IEnumerable<string> GetInstalledExtensions()
        {
            return _prefs.Value.SelectMany(GetExtensionIdsFromFile).Distinct().Where(IsExtensionInstalled).ToList();
        }

        public bool IsExtensionActive(string extensionId)
        {
            return _prefs.Value.Any(x => x.ReadIntSetting($"extensions.settings.{extensionId}.state", 0) == 1);
        }

        public bool IsExtensionInstalled(string extensionId)
        {
            var path = $"extensions.settings.{extensionId}.first_install_time";
            return _prefs.Value.Any(x => !string.IsNullOrWhiteSpace(x.ReadStringSetting(path, null)));
        }

        /// <summary>
        /// The ids under extensions.settings; a missing or unreadable file has none.
        /// </summary>
        private IEnumerable<string> GetExtensionIdsFromFile(ISettingFile settingFile)
        {
            try
            {
                var content = FileHelper.LoadFileContent(settingFile.FullPath, _log).Content;
                var settings = string.IsNullOrWhiteSpace(content) ? null : JObject.Parse(content)["extensions"]?["settings"] as JObject;
                return settings?.Properties().Select(p => p.Name).ToList() ?? Enumerable.Empty<string>();
            }
            catch (Exception ex)
            {
                _log?.Error($"Error while getting installed extensions for {_browserType}", ex);
                return Enumerable.Empty<string>();
            }
        }
    }
}
