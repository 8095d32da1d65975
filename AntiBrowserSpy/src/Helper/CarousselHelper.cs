/*
 * Gives fixed sort positions: Chrome 1, Firefox 2, the advertisement 3 and Edge 4, so the
 * advertisement slot sits between Firefox and Edge.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Helper
{
    internal static class CarousselHelper
    {
        #region Public Methods

        public static int GetOrderForBrowserType(BrowserType browserType)
        {
            switch (browserType)
            {
                case BrowserType.Chrome:
                    return 1;
                case BrowserType.Firefox:
                    return 2;
                case BrowserType.Edge:
                    return 4;
                // Any other browser type gets 999, which places it after every fixed slot.
                default:
                    return 999;
            }
        }

        public static int GetOrderForAdvertisement()
        {
            return 3;
        }

        #endregion
    }
}
