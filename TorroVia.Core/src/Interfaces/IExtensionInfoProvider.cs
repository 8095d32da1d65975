using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Interfaces
{
    /// <summary>
    /// Extension information of one profile.
    /// </summary>
    public interface IExtensionInfoProvider
    {
        BrowserType GetBrowserType();
        string GetExtensionName(string extensionId);
        IEnumerable<string> GetInstalledExtensions();
        bool IsExtensionActive(string extensionId);
        bool IsExtensionInstalled(string extensionId);
    }
}
