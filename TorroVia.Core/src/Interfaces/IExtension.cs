using TorroVia.Core.Enums;

namespace TorroVia.Core.Interfaces
{
    public interface IExtension
    {
        string GetId();
        ExtensionType GetExtensionType();
        BrowserType GetBrowserType();
        bool IsInstalled();
    }
}
