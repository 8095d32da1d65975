/*
 * Immutable message pairing a browser type with an installed flag, both fixed at construction.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class IsInstalledChangedEvent
    {
        public BrowserType BrowserType { get; }
        public bool IsInstalled { get; }

        public IsInstalledChangedEvent(BrowserType browserType, bool isInstalled)
        {
            BrowserType = browserType;
            IsInstalled = isInstalled;
        }
    }
}
