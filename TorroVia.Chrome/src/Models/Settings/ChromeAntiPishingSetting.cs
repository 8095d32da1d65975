/*
 * Boolean setting bound to safebrowsing.enabled, with no behaviour of its own beyond the setting
 * type and key it passes to the base.
 */
using TorroVia.Chrome.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeAntiPishingSetting : BoolSettingBase
    {
        public ChromeAntiPishingSetting(ChromeBrowser browser,  ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.AntiPhishingProtection, "safebrowsing.enabled")
        {
        }
    }
}
