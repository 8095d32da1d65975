using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveSendUrlSetting : BoolSettingBase
{
    /// <summary>
    /// Recommended true, the same as the other Brave bool settings here.
    /// </summary>
    public BraveSendUrlSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser, parentSetting, log, SettingType.BraveSendUrlToSearchProvider, "search.suggest_enabled", true)
    { }
}
