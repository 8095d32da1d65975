using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models
{
    /// <summary>
    /// Reads Opera extension data from the profile's Preferences and Secure Preferences files,
    /// under the extensions.opsettings key.
    /// </summary>
    public sealed class OperaProfileExtensionInfoProvider : IExtensionInfoProvider
    {
        private const string _preferenceFileName = "Preferences";
        private const string _securePreferenceFileName = "Secure Preferences";

        private readonly ICytaLin _log;
        private readonly BrowserType _browserType = BrowserType.Opera;

        private readonly List<ISettingFile> _prefs;

        public OperaProfileExtensionInfoProvider(string profilePath, ICytaLin log)
        {
            _log = log;
            // The order matters: index 0 is Preferences and index 1 is Secure Preferences, and the
            // lookups below rely on that.
            _prefs = [
                new ChromiumSettingFile(Path.Combine(profilePath, _preferenceFileName), _log),
                new ChromiumSettingFile(Path.Combine(profilePath, _securePreferenceFileName), _log),
            ];
        }

        public BrowserType GetBrowserType()
        {
            return _browserType;
        }

        public string GetExtensionName(string extensionId)
        {
            var path = $"extensions.opsettings.{extensionId}.manifest.name";
            // Preferences is checked first; Secure Preferences is read only when the first file
            // gives null for the name.
            return _prefs[0].ReadStringSetting(path)
                ?? _prefs[1].ReadStringSetting(path);
        }

        public IEnumerable<string> GetInstalledExtensions()
        {
            // Both files can list the same extension, so ids are deduplicated and the result is a
            // materialised list.
            return _prefs
                .SelectMany(sf => GetInstalledExtensionsFromFile(sf))
                .Distinct()
                .ToList();
        }
        public bool IsExtensionActive(string extensionId)
        {
            var path = $"extensions.opsettings.{extensionId}.state";
            // A missing state reads as -1, so any stored state of zero or above counts as active,
            // in either file.
            return _prefs.Any(x => x.ReadIntSetting(path, -1) >= 0);
        }
        public bool IsExtensionInstalled(string extensionId)
        {
            var path = $"extensions.opsettings.{extensionId}.first_install_time";
            // Installed means a non-blank first install time, with Preferences taking priority
            // over Secure Preferences.
            return !string.IsNullOrWhiteSpace(_prefs[0].ReadStringSetting(path)
                ?? _prefs[1].ReadStringSetting(path));
        }

        /// <summary>
        /// Get installed extensions
        /// </summary>
        private IEnumerable<string> GetInstalledExtensionsFromFile(ISettingFile settingFile)
        {
            // A blank path, empty content, a missing key or a parse failure all give an empty
            // sequence instead of throwing.
            if (!string.IsNullOrWhiteSpace(settingFile.FullPath))
            {
                try
                {
                    var content = settingFile.LoadContent();
                    if (!string.IsNullOrWhiteSpace(content))
                    {
                        using var jsonDocument = JsonDocument.Parse(content);
                        var settingToken = jsonDocument.RootElement.SelectToken("extensions.opsettings");

                        if (settingToken is not null && settingToken.Value.ValueKind == JsonValueKind.Object)
                        {
                            var parsedExtensions = settingToken.Value
                                .EnumerateObject()
                                .Select(jp => (blacklistState: jp.Value.SelectToken(@"blacklist_state"), extId: jp.Name))
                                .Where(x => x.blacklistState is null || JsonSerializer.Deserialize<int>(x.blacklistState.Value) != 1)
                                .Select(x => x.extId)
                                .ToList();

                            return parsedExtensions;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error($"Error while getting installed extensions for Opera", ex);
                }
            }
            return Enumerable.Empty<string>();
        }
    }
}
