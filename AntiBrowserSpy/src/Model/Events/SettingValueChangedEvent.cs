/*
 * Message for one browser type and setting type, stored in the shared SettingNotifyEventBase.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class SettingValueChangedEvent : SettingNotifyEventBase
    {
        public SettingValueChangedEvent(BrowserType browserType, SettingType settingType) : base(browserType, settingType)
        {
        }
    }
}
