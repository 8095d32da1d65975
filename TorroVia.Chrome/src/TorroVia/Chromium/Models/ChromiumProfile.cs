using System.Collections.Generic;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chromium.Models
{
    /// <summary>
    /// A profile folder in a Chromium user data folder, with the cookies of its cookie database.
    /// Extension queries are forwarded to its own ChromiumProfileExtensionInfoProvider.
    /// </summary>
    public class ChromiumProfile : IProfile, IExtensionInfoProvider
    {
        public string Name { get; }

        public string FullPath { get; }

        public bool IsDefault { get; }

        public bool IsRelative => false;

        public ICookieInformationProvider CookieProvider { get; }

        public IExtensionInfoProvider ExtensionInfoProvider { get; }

        public ChromiumProfile(string name, string fullPath, bool isDefault, BrowserType browserType, ICytaLin log)
        {
            Name = name;
            FullPath = fullPath;
            IsDefault = isDefault;
            CookieProvider = new ChromiumProfileCookieProvider(fullPath, log);
            ExtensionInfoProvider = new ChromiumProfileExtensionInfoProvider(fullPath, browserType, log);
        }

        #region IExtensionInfoProvider

        public BrowserType GetBrowserType() => ExtensionInfoProvider.GetBrowserType();

        public IEnumerable<string> GetInstalledExtensions() => ExtensionInfoProvider.GetInstalledExtensions();

        string IExtensionInfoProvider.GetExtensionName(string extensionId) => ExtensionInfoProvider.GetExtensionName(extensionId);

        bool IExtensionInfoProvider.IsExtensionInstalled(string extensionId) => ExtensionInfoProvider.IsExtensionInstalled(extensionId);

        bool IExtensionInfoProvider.IsExtensionActive(string extensionId) => ExtensionInfoProvider.IsExtensionActive(extensionId);

        #endregion
    }
}
