/*
 * Keeps a boolean setting in the browser's local state file, obtained through ILocalStateProvider,
 * instead of the default storage. If the browser does not provide that interface or returns no
 * file, reads yield the fallback value and writes return false without writing anything.
 */
using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public abstract class BraveLocalStateBoolSettingBase : BoolSettingBase
{
    protected BraveLocalStateBoolSettingBase(
        BraveBrowser browser,
        ICytaLin log,
        ISetting parentSetting,
        SettingType settingType,
        string name,
        bool fallbackValue
    ) : base(browser, parentSetting, log, settingType, name, fallbackValue)
    {
    }

    protected override bool WriteNewValue(bool newValue)
    {
        // The && skips the write entirely when no local state file is available.
        return GetLocalStateFile(out var localStateFile) && localStateFile.WriteBoolSetting(Name, newValue);
    }

    protected override bool ReadCurrentValue()
    {
        if (!GetLocalStateFile(out var localStateFile))
            return FallbackValue;

        return localStateFile.ReadBoolSetting(Name, FallbackValue);
    }

    private bool GetLocalStateFile(out ISettingFile localStateFile)
    {
        localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
        return localStateFile != null;
    }
}
