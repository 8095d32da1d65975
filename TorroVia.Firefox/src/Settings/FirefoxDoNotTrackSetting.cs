/*
 * Exposes privacy.donottrackheader.enabled as a bool setting of type FirefoxDoNotTrack, passing
 * false as the base's last argument. Everything else comes from BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxDoNotTrackSetting : BoolSettingBase
    {
        public FirefoxDoNotTrackSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxDoNotTrack, "privacy.donottrackheader.enabled", false)
        {
        }
    }
}
