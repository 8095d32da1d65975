/*
 * Answers extension questions for one profile by reading its extensions.json through a JSON
 * setting file. Each add-on is addressed by a path that selects the addons entry with a given id
 * and then one of its properties.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace TorroVia.Gecko.Models
{
    public class GeckoProfileExtensionInfoProvider : IExtensionInfoProvider
    {
        private readonly ISettingFile _extensions;
        private readonly string _settingPathTemplate;
        private readonly BrowserType _browserType;

        public GeckoProfileExtensionInfoProvider(string profilePath, BrowserType browserType, ICytaLin log)
        {
            _browserType = browserType;

            _extensions = new JsonSettingFile(Path.Combine(profilePath, "extensions.json"), log);
            // {0} is the extension id and {1} the property. For id X and property active, the path
            // is addons[id=X].active.
            _settingPathTemplate = "addons[id={0}].{1}";
        }

        public BrowserType GetBrowserType()
        {
            return _browserType;
        }

        public string GetExtensionName(string extensionId)
        {
            // Returns null when the add-on or its defaultLocale.name is not found.
            return _extensions.ReadStringSetting(string.Format(_settingPathTemplate, extensionId, @"defaultLocale.name"), null);
        }

        public IEnumerable<string> GetInstalledExtensions()
        {
            return _extensions.ReadValuesFromArray(@"addons[*]", @"id");
        }

        bool IExtensionInfoProvider.IsExtensionActive(string extensionId)
        {
            // An add-on without an active entry counts as inactive.
            return _extensions.ReadBoolSetting(string.Format(_settingPathTemplate, extensionId, @"active"), false);
        }

        bool IExtensionInfoProvider.IsExtensionInstalled(string extensionId)
        {
            // An extension counts as installed only when installDate reads as a positive number. A
            // missing entry falls back to -1, which gives false.
            return _extensions.ReadLongSetting(string.Format(_settingPathTemplate, extensionId, @"installDate"), -1) > 0;
        }
    }
}
