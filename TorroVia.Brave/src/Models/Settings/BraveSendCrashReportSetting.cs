/*
 * Spreads one boolean across two stores: the "usagestats" value under a Brave update key in HKLM,
 * and a flag in the local state file. Reading is true only when the registry holds 1 and the local
 * state flag, if the file exists, is also true. Writing sets the registry first and then the local
 * state. It returns true only if the key opened and the local state write succeeded, and any
 * exception is logged and yields false.
 */
using TorroVia.Chromium.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System;

namespace TorroVia.Brave.Models.Settings
{
    public sealed class BraveSendCrashReportSetting : BoolSettingBase
    {
        private readonly string _registryKey = @"Software\BraveSoftware\Update\ClientStateMedium\{AFE6A462-C574-4B8A-AF43-4CC60DF4563B}";
        private readonly RegistryHive _registryHive = RegistryHive.LocalMachine;

        public BraveSendCrashReportSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser, parentSetting, log, SettingType.BraveSendCrashReport, "user_experience_metrics.reporting_enabled", false)
        { }

        protected override bool WriteNewValue(bool newValue)
        {
            var result = false;
            try
            {
                using (var folderKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive, true))
                {
                    // "1" or "0" is stored with DWord kind; the read path compares the value's
                    // string form with "1".
                    folderKey?.SetValue("usagestats", newValue ? "1" : "0", RegistryValueKind.DWord);
                    // A missing key skips both writes and leaves the result false; a missing local
                    // state file leaves the registry changed but still returns false.
                    if (folderKey != null && GetLocalStateFile(out var localStateFile))
                    {
                        result = localStateFile.WriteBoolSetting(Name, newValue);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from either store is logged and the method returns false.
                _log?.Error($"Error while setting value for Setting {SettingType}", e);
            }

            return result;
        }

        protected override bool ReadCurrentValue()
        {
            bool result = false;
            // A missing key or value reads as false, and in that case the local state is never
            // consulted.
            using (var folderKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive, false))
                result = folderKey?.GetValue("usagestats")?.ToString() == "1";

            // Example: registry 1 with local state false gives false, while registry 1 with no
            // local state file gives true.
            if (result)
            {
                if (GetLocalStateFile(out var localStateFile))
                {
                    result = localStateFile.ReadBoolSetting(Name, FallbackValue);
                }
            }

            return result;
        }

        private bool GetLocalStateFile(out ISettingFile localStateFile)
        {
            localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
            return localStateFile != null;
        }
    }
}
