using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Settings
{
    // ReSharper disable once InconsistentNaming
    public class ChromiumDoNotTrackSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.EnableDoNotTrack to the "enable_do_not_track" key; false is passed to
        /// the base, as for the spelling service setting.
        /// </summary>
        public ChromiumDoNotTrackSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser,
            parentSetting, log, SettingType.EnableDoNotTrack, "enable_do_not_track", false)
        {
        }
    }
}
