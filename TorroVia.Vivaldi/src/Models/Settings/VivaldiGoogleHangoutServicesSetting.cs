/*
 * Exposes vivaldi.privacy.google_component_extensions.hangout_services as the GoogleHangoutService
 * boolean setting, passing the same extra true argument as the ping-blocking setting.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Vivaldi.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Vivaldi.Models.Settings;

public class VivaldiGoogleHangoutServicesSetting : BoolSettingBase
{
    public VivaldiGoogleHangoutServicesSetting(VivaldiBrowser browser, ICytaLin log, ISetting? parentSetting)
        : base(browser, parentSetting, log, SettingType.GoogleHangoutService, "vivaldi.privacy.google_component_extensions.hangout_services", true)
    {
    }
}
