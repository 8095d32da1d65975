using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;


namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Cookie Dom Files settings in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.BoolSettingBase" />
    public class GeckoDomCookiesSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoDomCookiesSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoDomCookiesSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoDomCookies,  @"dom.storage.enabled", true)
        {

        }
    }
}
