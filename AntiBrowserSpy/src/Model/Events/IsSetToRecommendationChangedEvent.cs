/*
 * Message for one browser type and one setting type, both held in the abstract
 * SettingNotifyEventBase; SettingValueChangedEvent uses the same base, so handlers can read either
 * event through its two settable properties.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class IsSetToRecommendationChangedEvent : SettingNotifyEventBase
    {
        public IsSetToRecommendationChangedEvent(BrowserType browserType, SettingType settingType) : base(browserType, settingType)
        {
        }
    }

    public abstract class SettingNotifyEventBase
    {
        public BrowserType BrowserType { get; set; }
        public SettingType SettingType { get; set; }

        protected SettingNotifyEventBase(BrowserType browserType, SettingType settingType)
        {
            BrowserType = browserType;
            SettingType = settingType;
        }
    }
}
