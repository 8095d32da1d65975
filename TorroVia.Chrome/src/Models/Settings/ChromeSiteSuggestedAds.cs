/*
 * Boolean setting bound to privacy_sandbox.m1.fledge_enabled, with no behaviour of its own beyond
 * what BoolSettingBase provides.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSiteSuggestedAds : BoolSettingBase
    {
        public ChromeSiteSuggestedAds(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SiteSuggestedAds, "privacy_sandbox.m1.fledge_enabled")
        {
        }
    }
}
