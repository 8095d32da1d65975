using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy autofill in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.BoolSettingBase" />
    public class GeckoAutofillSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoAutofillSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoAutofillSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting) : base(browser, parentSetting, log, SettingType.GeckoAutofill,  @"signon.autofillForms", true)
        {
                
        }
    }
}
