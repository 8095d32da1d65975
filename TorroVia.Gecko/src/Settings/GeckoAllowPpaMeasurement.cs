using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;


namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy PPA measurement in GECKO Browsers
    /// </summary>
    /// <seealso cref="BoolSettingBase" />
    public class GeckoAllowPpaMeasurement : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoAllowPpaMeasurement"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoAllowPpaMeasurement(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoAllowPpaMeasurement, @"dom.private-attribution.submission.enabled", true)
        {

        }
    }
}
