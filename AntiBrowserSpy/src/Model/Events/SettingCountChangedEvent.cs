/*
 * Message carrying a single settable browser type and no count value.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class SettingCountChangedEvent
    {
        public BrowserType BrowserType { get; set; }

        public SettingCountChangedEvent(BrowserType browserType)
        {
            BrowserType = browserType;
        }
    }
}
