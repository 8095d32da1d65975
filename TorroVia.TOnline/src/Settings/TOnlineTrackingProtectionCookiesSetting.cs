/*
 * Maps the integer preference network.cookie.cookieBehavior to the
 * BlockImportantCookiesFromTrackers setting type under a given parent setting, handing the base
 * the trailing numbers 0, 4 and 0.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.TOnline.Models.Settings
{
    /// <summary>
    /// Cookies von Drittanbietern blockieren
    /// </summary>
    internal class TOnlineTrackingProtectionCookiesSetting : IntSettingBase
    {
        public TOnlineTrackingProtectionCookiesSetting(TOnlineBrowser browser, ICytaLin log,
            ISetting parentSetting) : base(browser, parentSetting, log, SettingType.BlockImportantCookiesFromTrackers,
            "network.cookie.cookieBehavior", 0, 4, 0)
        {
        }
    }
}
