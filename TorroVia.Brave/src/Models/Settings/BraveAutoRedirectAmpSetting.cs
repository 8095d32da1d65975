/*
 * Maps SettingType.BraveAutoRedirectAmp onto the "brave.de_amp.enabled" key with fallback value
 * true, leaving all reading and writing to BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveAutoRedirectAmpSetting: BoolSettingBase
{
    public BraveAutoRedirectAmpSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.BraveAutoRedirectAmp, "brave.de_amp.enabled", true)
    {
    }
}
