using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;

namespace TorroVia.Gecko.Models
{
    /// <summary>
    /// A profile used as a model to provide all profiles to the view.
    /// </summary>
    internal class GeckoProfile : IProfile, IExtensionInfoProvider
    {
        /// <summary>
        /// Holds one profile's data plus cookie and extension providers bound to its folder.
        /// </summary>
        private readonly BrowserType _browserType;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the full path of the profile folder.
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the default profile.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has a relative path.
        /// </summary>
        public bool IsRelative { get; set; }

        public ICookieInformationProvider CookieProvider { get; }

        public IExtensionInfoProvider ExtensionInfoProvider { get; }

        /// <summary>
        /// Both providers are bound to fullPath here. Assigning FullPath later does not redirect
        /// them.
        /// </summary>
        public GeckoProfile(string name, string fullPath, BrowserType browserType, bool isDefault, bool isRelative, ICytaLin log)
        {
            _browserType = browserType;
            Name = name;
            FullPath = fullPath;
            IsDefault = isDefault;
            IsRelative = isRelative;
            CookieProvider = new GeckoProfileCookieProvider(fullPath, log);
            ExtensionInfoProvider = new GeckoProfileExtensionInfoProvider(fullPath, browserType, log);
        }
        /// <summary>
        /// Gets the type of the browser.
        /// </summary>
        /// <returns></returns>
        public BrowserType GetBrowserType()
        {
            return _browserType;
        }

        /// <summary>
        /// Delegates to the per-profile extension provider, which reads extensions.json.
        /// </summary>
        public IEnumerable<string> GetInstalledExtensions()
        {
            return ExtensionInfoProvider.GetInstalledExtensions();
        }

        #region IExtensionInfoProvider

        /// <summary>
        /// Explicit interface members forward to ExtensionInfoProvider so callers see one object
        /// per profile.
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
