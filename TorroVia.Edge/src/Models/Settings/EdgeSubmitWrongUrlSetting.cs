using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Edge.Models.Settings;

/// <summary>
///     Setting: EdgeSubmitWrongUrlSetting
///     Description: Updated value of "Improve search and site suggestions by sending URLs you've visited" (on a local
///     Browser Profile) via the preferences for the Edge browser.
///     File: %localappdata%\Microsoft\Edge\User Data\Default (Flag)
///     Values: resolve_navigation_errors_use_web_service true/false
/// </summary>
internal class EdgeSubmitWrongUrlSetting : BoolSettingBase
{
    /// <summary>
    /// Bool setting at resolve_navigation_errors_use_web_service.enabled, with true passed as the
    /// base's default; the summary's key lacks the .enabled suffix this code uses.
    /// </summary>
    public EdgeSubmitWrongUrlSetting(IBrowser browser, ICytaLin log, ISetting parentSetting) :
        base(browser, parentSetting, log, SettingType.ChromiumSmartUrlCorrection,
            "resolve_navigation_errors_use_web_service.enabled", true)
    {
    }
}
