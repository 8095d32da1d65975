using System.Collections.Generic;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Firefox.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models
{
    /// <summary>
    /// A profile under the Opera user data folder. All extension queries are forwarded to its own
    /// OperaProfileExtensionInfoProvider.
    /// </summary>
    public class OperaProfile : IProfile, IExtensionInfoProvider
    {
        public string Name { get; set; }

        public string FullPath { get; set; }

        public bool IsDefault { get; set; }

        public bool IsRelative { get; set; }

        public ICookieInformationProvider CookieProvider { get; }

        public IExtensionInfoProvider ExtensionInfoProvider { get; }

        public readonly BrowserType _browserType = BrowserType.Opera;

        public OperaProfile(string name, string fullPath, bool isDefault, ICytaLin log)
        {
            Name = name;
            FullPath = fullPath;
            IsDefault = isDefault;
            // Profiles built here are always absolute paths, because the name is combined with the
            // profiles folder.
            IsRelative = false;
            CookieProvider = new ChromiumProfileCookieProvider(fullPath, log);
            ExtensionInfoProvider = new OperaProfileExtensionInfoProvider(fullPath, log);
        }

        public BrowserType GetBrowserType()
        {
            return _browserType;
        }

        public IEnumerable<string> GetInstalledExtensions()
        {
            return ExtensionInfoProvider.GetInstalledExtensions();
        }

        #region IExtensionInfoProvider implementation
        /// <summary>
        /// These are explicit implementations, so they are only reachable through the interface
        /// type and simply delegate.
        /// </summary>
        string IExtensionInfoProvider.GetExtensionName(string extensionId)
        {
            return ExtensionInfoProvider.GetExtensionName(extensionId);
        }
        bool IExtensionInfoProvider.IsExtensionInstalled(string extensionId)
        {
            return ExtensionInfoProvider.IsExtensionInstalled(extensionId);
        }
        bool IExtensionInfoProvider.IsExtensionActive(string extensionId)
        {
            return ExtensionInfoProvider.IsExtensionActive(extensionId);
        }
        #endregion
    }
}
