/*
 * Crash reporting setting kept in two places: the usagestats value of a machine-wide registry key,
 * and the key passed to the base inside the browser's local state file. A read gives true only if
 * the registry says "1" and the local state also agrees. A write always updates the registry but
 * reports success only from the local state write.
 */
using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System;

namespace TorroVia.Chrome.Models.Settings
{
    public sealed class ChromeSendCrashReportSetting : BoolSettingBase
    {
        /// <summary>
        /// Fixed registry subkey whose usagestats value holds the registry half of this setting.
        /// </summary>
        private readonly string _registryKey = @"Software\Google\Update\ClientStateMedium\{8A69D345-D564-463C-AFF1-A69D9E530F96}";
        private readonly RegistryHive _registryHive = RegistryHive.LocalMachine;

        public ChromeSendCrashReportSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SendCrashReport, "user_experience_metrics.reporting_enabled", false)
        {

        }

        protected override bool WriteNewValue(bool newValue)
        {
            var successful = false;
            try
            {
                // Opened writable in the machine hive. The key is disposed when the block ends.
                using (var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive, true))
                {
                    key?.SetValue("usagestats", newValue ? "1" : "0", RegistryValueKind.DWord);

                    // The local state file is written only when the registry key opened. Success
                    // reflects only that file write.
                    if (key != null && GetLocalStateFile(out var localStateFile))
                    {
                        successful = localStateFile.WriteBoolSetting(Name, newValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the setting type, and false is returned.
                _log?.Error($"Error while setting value for Setting {SettingType}", ex);
            }

            return successful;
        }

        protected override bool ReadCurrentValue()
        {
            var regKeyValueActive = false;
            using (var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive))
            {
                // A missing key or value reads as false. Only the exact string "1" counts as on.
                regKeyValueActive = (key?.GetValue("usagestats")?.ToString()) == "1";
            }
            // Local state is read only when the registry says on, with FallbackValue as the
            // default. If no local state file is available, the registry value stands.
            if (regKeyValueActive && GetLocalStateFile(out var localStateFile))
            {
                regKeyValueActive = localStateFile.ReadBoolSetting(Name, FallbackValue);
            }
            return regKeyValueActive;
        }

        private bool GetLocalStateFile(out ISettingFile localStateFile)
        {
            // This is null when the browser does not implement ILocalStateProvider, and the method
            // then returns false.
            localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
            return localStateFile != null;
        }
    }
}
