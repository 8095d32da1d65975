using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;


namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy Do Not Track setting in GECKO Browsers
    /// </summary>
    /// <seealso cref="BoolSettingBase" />
    public class GeckoDoNotTrackSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoDoNotTrackSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoDoNotTrackSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null)
            : base(browser, parentSetting, log, SettingType.GeckoSendDoNotTrack, @"privacy.donottrackheader.enabled", false)
        {

        }
    }
}
