/*
 * Exposes browser.safebrowsing.downloads.enabled as a bool setting of type
 * FirefoxBlockDangerousDownloads. BoolSettingBase does all the reading and writing of the profile
 * pref.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxBlockDangerousDownloadsSetting : BoolSettingBase
    {
        public FirefoxBlockDangerousDownloadsSetting(IBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxBlockDangerousDownloads, "browser.safebrowsing.downloads.enabled", true)
        {
        }
    }
}
