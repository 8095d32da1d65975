using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;


namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Sessionstore Interval setting in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.IntSettingBase" />
    public class GeckoSessionStoreIntervalSetting : IntSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoSessionStoreIntervalSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoSessionStoreIntervalSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoSessionStoreInterval,  @"browser.sessionstore.interval", 15000, 1800000, 15000)
        {

        }
    }
}
