using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Models.Settings
{
    /// <summary>
    /// Maps the marketplace rich-hints preference, with a fallback of true when it is absent.
    /// </summary>
    public class OperaDisplayPromotionalNotificationsSetting : BoolSettingBase
    {
        public OperaDisplayPromotionalNotificationsSetting(OperaBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.DisplayPromotionalNotifications, "rich_hints.marketplace_enabled", true)
        {
        }
    }
}
