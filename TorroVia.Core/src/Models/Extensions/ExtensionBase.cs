using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Extensions
{
    /// <summary>
    /// One extension in the profiles of one browser type; installed when any profile has it.
    /// </summary>
    public class ExtensionBase : IExtension
    {
        private readonly ExtensionType _extensionType;
        private readonly string _id;
        private readonly List<IExtensionInfoProvider> _providers;

        public ExtensionBase(ExtensionType extensionType, string id, List<IExtensionInfoProvider> providers)
        {
            _extensionType = extensionType;
            _id = id;
            _providers = providers;
        }

        public string GetId() => _id;

        public ExtensionType GetExtensionType() => _extensionType;

        public BrowserType GetBrowserType() => _providers.First().GetBrowserType();

        public bool IsInstalled() => _providers.Any(p => p.IsExtensionInstalled(_id));
    }
}
