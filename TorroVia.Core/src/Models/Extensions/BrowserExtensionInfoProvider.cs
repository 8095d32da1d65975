using System;
using System.Linq;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Extensions
{
    /// <summary>
    /// Asks the extension providers of a browser's profiles, looked up on each call: in any
    /// profile, or in every profile.
    /// </summary>
    public class BrowserExtensionInfoProvider : IBrowserExtensionInfoProvider
    {
        private readonly IBrowser _browser;

        public BrowserExtensionInfoProvider(IBrowser browser)
        {
            _browser = browser;
        }

        public bool IsExtensionInstalled(string extensionId, bool checkForAllProfiles) => Check(p => p.IsExtensionInstalled(extensionId), checkForAllProfiles);

        public bool IsExtensionActive(string extensionId, bool checkForAllProfiles) => Check(p => p.IsExtensionActive(extensionId), checkForAllProfiles);

        private bool Check(Func<IExtensionInfoProvider, bool> check, bool checkForAllProfiles)
        {
            var providers = _browser.GetProfiles().Select(p => p.ExtensionInfoProvider).Where(p => p != null).ToList();
            return checkForAllProfiles ? providers.Count > 0 && providers.All(check) : providers.Any(check);
        }
    }
}
