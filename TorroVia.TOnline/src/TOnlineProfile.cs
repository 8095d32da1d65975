/*
 * Holds a TOnline profile's name, path and flags, and creates its cookie and extension providers
 * from the full path. Every extension query is forwarded to the held extension provider.
 */
using System.Collections.Generic;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;
using TorroVia.Gecko.Models;

namespace TorroVia.TOnline.Models;

public class TOnlineProfile: IProfile, IExtensionInfoProvider
    {
        public string Name { get; set; }
        public string FullPath { get; set; }

        public bool IsDefault { get; set; }
        public bool IsRelative { get; set; }
        
        public ICookieInformationProvider CookieProvider { get; }
        
        public IExtensionInfoProvider ExtensionInfoProvider { get; }

        /// <summary>
        /// Both providers are built once from fullPath, so later changes to FullPath don't reach
        /// them.
        /// </summary>
        public TOnlineProfile(string name, string fullPath, bool isDefault, bool isRelative, ICytaLin log)
        {
            Name = name;
            FullPath = fullPath;
            IsDefault = isDefault;
            IsRelative = isRelative;
            
            CookieProvider = new TOnlineProfileCookieProvider(fullPath,log);
            ExtensionInfoProvider = new TOnlineProfileExtensionInfoProvider(fullPath, log);
        }

        public BrowserType GetBrowserType()
        {
            return ExtensionInfoProvider.GetBrowserType();
        }

        public IEnumerable<string> GetInstalledExtensions()
        {
            return ExtensionInfoProvider.GetInstalledExtensions();
        }

        /// <summary>
        /// These three explicit implementations are reachable only through an
        /// IExtensionInfoProvider reference, unlike the two public forwarders above.
        /// </summary>
        string IExtensionInfoProvider.GetExtensionName(string extensionId)
        {
            return ExtensionInfoProvider.GetExtensionName(extensionId);
        }

        bool IExtensionInfoProvider.IsExtensionActive(string extensionId)
        {
            return ExtensionInfoProvider.IsExtensionActive(extensionId);
        }

        bool IExtensionInfoProvider.IsExtensionInstalled(string extensionId)
        {
            return ExtensionInfoProvider.IsExtensionInstalled(extensionId);
        }
    }
