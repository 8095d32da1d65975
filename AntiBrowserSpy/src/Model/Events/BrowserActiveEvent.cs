/*
 * Mutable message pairing a browser type with a flag; the constructor's active argument fills
 * IsActive.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class BrowserActiveEvent
    {
        public BrowserType BrowserType { get; set; }
        public bool IsActive { get; set; }

        public BrowserActiveEvent(BrowserType browserType, bool active)
        {
            BrowserType = browserType;
            IsActive = active;
        }
    }
}
