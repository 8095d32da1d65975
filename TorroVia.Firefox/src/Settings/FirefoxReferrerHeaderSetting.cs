/*
 * Exposes network.http.sendRefererHeader as an int setting of type FirefoxReferrerHeader. The
 * values 2, 2 and 0 are passed to IntSettingBase, whose parameters define their roles.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxReferrerHeaderSetting : IntSettingBase
    {
        public FirefoxReferrerHeaderSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxReferrerHeader, "network.http.sendRefererHeader", 2, 2, 0)
        {
        }
    }
}
