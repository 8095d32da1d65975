/*
 * Keeps "brave.windows_recall_disabled" in the browser's local state file with fallback true;
 * BraveBrowser offers it only on build 22000 or higher.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveBlockRecallSetting : BraveLocalStateBoolSettingBase
{
    public BraveBlockRecallSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, log, parentSetting,
        SettingType.BraveBlockRecall, "brave.windows_recall_disabled", true)
    {
    }
}
