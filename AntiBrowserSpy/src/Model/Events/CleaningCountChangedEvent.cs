/*
 * Message carrying a single settable browser type and no count value.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class CleaningCountChangedEvent
    {
        public BrowserType BrowserType { get; set; }

        public CleaningCountChangedEvent(BrowserType browserType)
        {
            BrowserType = browserType;
        }
    }
}
