/*
 * Boolean setting bound to the key privacy_sandbox.m1.ad_measurement_enabled, with all reading and
 * writing handled by BoolSettingBase.
 */
using TorroVia.Core.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeAdMeasurementSetting : BoolSettingBase
    {
        public ChromeAdMeasurementSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.AdMeasurement,
                "privacy_sandbox.m1.ad_measurement_enabled")
        {
        }
    }
}
