/*
 * Exposes browser.sessionstore.interval as an int setting of type FirefoxSessionStoreInterval.
 * IntSettingBase receives 15000, 1800000 and 15000, and its parameters give these numbers their
 * meaning.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxSessionStoreIntervalSetting : IntSettingBase
    {
        public FirefoxSessionStoreIntervalSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxSessionStoreInterval, "browser.sessionstore.interval", 15000, 1800000, 15000)
        {
        }
    }
}
