/*
 * Maps SettingType.BraveAutoRedirectTrackingUrls onto the "brave.debounce.enabled" key with
 * fallback value true, leaving all reading and writing to BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveAutoRedirectTrackingUrlsSetting: BoolSettingBase
{
    public BraveAutoRedirectTrackingUrlsSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.BraveAutoRedirectTrackingUrls, "brave.debounce.enabled", true)
    {
    }
}
