/*
 * Keeps the SmartScreen switch in two places: the default value of an HKCU registry key, and the
 * smartscreen.enabled entry of the browser's Local State file when the browser supplies one.
 * Writing sets the registry first and then the file. Reading treats SmartScreen as on only when
 * the registry holds 1 and the file, if present, agrees.
 */
using System;
using TorroVia.Chromium.Interfaces;
using TorroVia.Chromium.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;

namespace TorroVia.Edge.Models.Settings;

/// <summary>
///     Setting: EdgeSmartScreenSetting
///     Description: Gets or sets the value of the SmartScreen setting ("Enable SmartScreen to block potentially harmful downloads") within the model.
///     Reg: "HKCU\Software\Microsoft\Edge\SmartScreenEnabled" value=1 -> enabled
///     File: "%localappdata%\Microsoft\Edge\User Data\Local State" "smartscreen": {"enabled": false }
/// </summary>
internal class EdgeSmartScreenSetting : BoolSettingBase
{
    private readonly string _registryKey = @"Software\Microsoft\Edge\SmartScreenEnabled";
    private readonly RegistryHive _registryHive = RegistryHive.CurrentUser;

    public EdgeSmartScreenSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting) :
        base(browser, parentSetting, log, SettingType.ChromiumSmartScreen, "smartscreen.enabled", true)
    {
    }

    protected override bool WriteNewValue(bool newValue)
    {
        var success = false;
        try
        {
            using (var regKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive, true))
            {
                regKey?.SetValue(null, newValue ? "1" : "0", RegistryValueKind.DWord);

                //also try to write local state file!
                if (regKey != null && GetLocalStateFile(out var localStateFile))
                {
                    // success can only turn true through the file write, so a registry write
                    // alone, a missing key or no Local State file all return false.
                    success = localStateFile!.WriteBoolSetting(Name, newValue);
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions from either store are logged and reported as false rather than thrown.
            _log?.Error($"Error while setting value for Setting {SettingType}", ex);
        }

        return success;
    }

    protected override bool ReadCurrentValue()
    {
        var regKeyValue = false;
        using (var regKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(_registryKey, _registryHive, false))
        {
            regKeyValue = regKey?.GetValue(null)?.ToString() == "1";
        }

        // The file is read only after the registry says 1. For example, registry 1 and file false
        // gives false, while registry 0 gives false without opening the file.
        if (regKeyValue && GetLocalStateFile(out var localStateFile))
        {
            regKeyValue = localStateFile!.ReadBoolSetting(Name, FallbackValue);
        }

        return regKeyValue;
    }

    private bool GetLocalStateFile(out ISettingFile? localStateFile)
    {
        localStateFile = (_browser as ILocalStateProvider)?.GetLocalStateFile();
        return (localStateFile != null);
    }
}
