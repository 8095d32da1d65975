using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy Referrer Header settings in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.IntSettingBase" />
    public class GeckoReferrerHeaderSetting : IntSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoReferrerHeaderSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoReferrerHeaderSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoReferrerHeader,  @"network.http.sendRefererHeader", 2, 2, 0)
        {

        }
    }
}
