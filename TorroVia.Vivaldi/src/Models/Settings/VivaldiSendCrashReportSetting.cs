/*
 * Maps SendCrashReport to vivaldi.CrashReportingConsentGranted, reading and writing it in the
 * browser's Local State file through overrides of the base value methods. When the browser does
 * not provide that file, writes report false and reads return false.
 */
using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Vivaldi.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Vivaldi.Models.Settings;

public class VivaldiSendCrashReportSetting : BoolSettingBase
{
    public VivaldiSendCrashReportSetting(VivaldiBrowser browser, ICytaLin log, ISetting? parentSetting)
        : base(browser, parentSetting, log, SettingType.SendCrashReport, "vivaldi.CrashReportingConsentGranted")
    {
    }

    protected override bool WriteNewValue(bool newValue)
    {
        return GetLocalStateFile(out var localStateFile) && localStateFile!.WriteBoolSetting(Name, newValue);
    }

    protected override bool ReadCurrentValue()
    {
        // A missing Local State file yields false, not FallbackValue; FallbackValue applies only
        // when the file exists but lacks the key.
        return GetLocalStateFile(out var localStateFile) && localStateFile!.ReadBoolSetting(Name, FallbackValue);
    }

    private bool GetLocalStateFile(out ISettingFile? localStateFile)
    {
        localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
        return localStateFile != null;
    }
}
