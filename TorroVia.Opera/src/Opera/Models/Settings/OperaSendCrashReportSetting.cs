using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Models.Settings
{
    /// <summary>
    /// Unlike the other settings, this one is stored in Local State rather than in the profile
    /// preferences.
    /// </summary>
    public class OperaSendCrashReportSetting : BoolSettingBase
    {
        public OperaSendCrashReportSetting(OperaBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SendCrashReport, "user_experience_metrics.reporting_enabled", true)
        {
        }

        protected override bool WriteNewValue(bool newValue)
        {
            var written = false;
            if (GetLocalStateFile(out var localStateFile))
            {
                written = localStateFile.WriteBoolSetting(Name, newValue);
            }
            return written;
        }

        protected override bool ReadCurrentValue()
        {
            // When the browser gives no Local State file, the value reads as false rather than
            // FallbackValue.
            var value = false;
            if (GetLocalStateFile(out var localStateFile))
            {
                value = localStateFile.ReadBoolSetting(Name, FallbackValue);
            }
            return value;
        }

        private bool GetLocalStateFile(out ISettingFile localStateFile)
        {
            // A browser that does not implement ILocalStateProvider yields null, so both reads and
            // writes become no-ops.
            localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
            return localStateFile != null;
        }
    }
}
