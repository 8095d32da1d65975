using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveWebDiscoverySetting: BoolSettingBase
{
    /// <summary>
    /// Recommended false: web discovery is wanted off.
    /// </summary>
    public BraveWebDiscoverySetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.BraveWebDiscovery, "brave.web_discovery_enabled", false)
    {
    }
}
