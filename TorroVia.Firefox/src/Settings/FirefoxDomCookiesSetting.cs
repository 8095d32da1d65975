/*
 * Exposes the dom.storage.enabled pref as a bool setting of type FirefoxDomStorageEnabled. All
 * behaviour is inherited from BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxDomCookiesSetting : BoolSettingBase
    {
        public FirefoxDomCookiesSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxDomStorageEnabled, "dom.storage.enabled", true)
        {
        }
    }
}
