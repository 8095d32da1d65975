/*
 * Maps SettingType.AntiPhishing onto the "safebrowsing.enabled" key with fallback value true,
 * leaving all reading and writing to BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings
{
    public sealed class BraveAntiPhishingSetting : BoolSettingBase
    {
        public BraveAntiPhishingSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser, parentSetting, log, SettingType.AntiPhishing, "safebrowsing.enabled", true)
        { }
    }
}
