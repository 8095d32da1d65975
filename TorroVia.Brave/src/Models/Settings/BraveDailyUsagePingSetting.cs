/*
 * Keeps "brave.stats.reporting_enabled" in the browser's local state file, under
 * SettingType.BravePingServer, with fallback value true.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings
{
    public sealed class BraveDailyUsagePingSetting : BraveLocalStateBoolSettingBase
    {
        public BraveDailyUsagePingSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser, log, parentSetting, SettingType.BravePingServer, "brave.stats.reporting_enabled", true)
        { }
    }
}
