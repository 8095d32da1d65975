using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;


namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy GPC do not sell in GECKO Browsers
    /// </summary>
    /// <seealso cref="BoolSettingBase" />
    public class GeckoDoNotSellDataSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoDoNotSellDataSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoDoNotSellDataSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null)
            : base(browser, parentSetting, log, SettingType.GeckoSendGPCSignal, @"privacy.globalprivacycontrol.enabled", false)
        {

        }
    }
}
