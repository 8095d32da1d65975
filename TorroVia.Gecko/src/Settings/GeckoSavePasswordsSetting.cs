using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy SavePasswords setting in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.BoolSettingBase" />
    public class GeckoSavePasswordsSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoSavePasswordsSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoSavePasswordsSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoSavePasswords,  @"signon.rememberSignons", true)
        {
                
        }
    }
}
