using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace AntiBrowserSpy.Commons.Helpers
{
    public interface IBrowserFactory
    {
        /// <summary>
        /// Null for a browser type that has no browser class.
        /// </summary>
        IBrowser? CreateBrowser(BrowserType browserType);
    }
}
