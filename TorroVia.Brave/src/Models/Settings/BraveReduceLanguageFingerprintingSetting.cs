using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveReduceLanguageFingerprintingSetting : BoolSettingBase
{
    /// <summary>
    /// Recommended true: the language reduction is wanted on.
    /// </summary>
    public BraveReduceLanguageFingerprintingSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.BraveReduceLanguageFingerprinting, "brave.reduce_language", true)
    {
    }
}
