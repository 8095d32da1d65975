/*
 * Builds the lists of registry "shell\open\command" key paths tied to Vivaldi, one list per hive,
 * and hands them to the Chromium base class through its overrides. Most paths come from
 * enumerating subkeys under Software\Classes and Software\Clients\StartMenuInternet whose names
 * start with a given prefix. Fixed paths are then added: the vivaldi.exe Applications entry, and
 * for the current user also the generic http and https command keys.
 */
using TorroVia.Chromium.Helpers;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorroVia.Vivaldi.Helpers;

/// <summary>
/// Handler for anonymizing Vivaldi.
/// </summary>
internal sealed class VivaldiAnonymizeHelper : ChromiumAnonymizeHelperBase
{
    private const string _classesPath = @"Software\Classes";
    private const string _startMenuInternetPath = @"Software\Clients\StartMenuInternet";
    private const string _progIdPrefix = "VivaldiHTM";
    private const string _startMenuPrefix = "Vivaldi";
    private const string _commandSuffix = @"shell\open\command";

    internal VivaldiAnonymizeHelper(ICytaLin log)
    {
        _log = log;
        _binaryExecutable = "vivaldi.exe";
        _browsername = "vivaldi";
        // Keeps the first ProgId command path found under HKLM classes, or an empty string when
        // none exists or enumeration fails.
        _regSubString = GetSubKeyPaths(Registry.LocalMachine, _classesPath, _progIdPrefix, _commandSuffix).FirstOrDefault() ?? string.Empty;
    }

    protected override List<string> GetHklmKeys()
    {
        return GetKeys(Registry.LocalMachine);
    }

    protected override List<string> GetHkcuKeys()
    {
        var keys = GetKeys(Registry.CurrentUser);
        keys.Add(@"Software\Classes\http\shell\open\command");
        keys.Add(@"Software\Classes\https\shell\open\command");
        return keys;
    }

    protected override List<string> GetHkcrKeys()
    {
        // An empty parent path makes GetSubKeyPaths enumerate the HKCR root itself, so paths look
        // like "VivaldiHTM.X\shell\open\command" with no leading parent.
        return GetSubKeyPaths(Registry.ClassesRoot, string.Empty, _progIdPrefix, _commandSuffix);
    }

    private static List<string> GetKeys(RegistryKey hive)
    {
        var keys = new List<string>();
        keys.AddRange(GetSubKeyPaths(hive, _classesPath, _progIdPrefix, _commandSuffix));
        keys.AddRange(GetSubKeyPaths(hive, _startMenuInternetPath, _startMenuPrefix, _commandSuffix));
        keys.Add(@"Software\Classes\Applications\vivaldi.exe\shell\open\command");
        return keys;
    }

    /// <summary>
    /// Example: hive HKLM, parent Software\Classes, subkey "vivaldiHTM.A" (prefix match ignores
    /// case) gives "Software\Classes\vivaldiHTM.A\shell\open\command". A missing parent returns an
    /// empty list, and any exception returns whatever was collected before it.
    /// </summary>
    private static List<string> GetSubKeyPaths(RegistryKey hive, string parentPath, string subKeyPrefix, string suffix)
    {
        var paths = new List<string>();
        RegistryKey? parentKey = null;
        try
        {
            parentKey = string.IsNullOrEmpty(parentPath) ? hive : hive.OpenSubKey(parentPath, false);
            if (parentKey == null)
                return paths;

            foreach (var subKeyName in parentKey.GetSubKeyNames().Where(n => n.StartsWith(subKeyPrefix, StringComparison.OrdinalIgnoreCase)))
            {
                string subKeyPath = string.IsNullOrEmpty(parentPath) ? subKeyName : parentPath + @"\" + subKeyName;
                paths.Add(subKeyPath + @"\" + suffix);
            }
        }
        catch (Exception)
        {
            //ignored
        }
        finally
        {
            // The hive itself is returned as parentKey for an empty path and belongs to the
            // caller, so only a key opened here is disposed.
            if (parentKey != null && !ReferenceEquals(parentKey, hive))
                parentKey.Dispose();
        }
        return paths;
    }
}
