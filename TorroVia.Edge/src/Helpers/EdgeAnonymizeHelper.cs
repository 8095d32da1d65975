/*
 * Supplies the Edge-specific values that the shared Chromium anonymizing base works with: the
 * constructor sets the logger, the executable file name, a per-user registry subkey and the
 * browser name, and three overrides return registry key path lists, one each for HKLM, HKCU and
 * HKCR, every path ending in a shell open command.
 */
using System.Collections.Generic;
using TorroVia.Chromium.Helpers;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Edge.Helpers;

/// <summary>
///     Provides helpful functions and strings to anonymize the Browser
/// </summary>
internal sealed class EdgeAnonymizeHelper : ChromiumAnonymizeHelperBase
{
    internal EdgeAnonymizeHelper(ICytaLin log)
    {
        _log = log;
        _binaryExecutable = "msedge.exe";
        _regSubString = @"Software\Classes\MSEdgeHTM\shell\open\command";
        _browsername = "edge";
    }

    /// <summary>
    /// Covers both the native and the Wow6432Node branch of the StartMenuInternet and MSEdgeHTM
    /// entries.
    /// </summary>
    protected override List<string> GetHklmKeys()
    {
        var hklmChromeKeysToSearch = new List<string>
        {
            @"SOFTWARE\Clients\StartMenuInternet\Microsoft Edge\shell\open\command",
            @"SOFTWARE\Classes\MSEdgeHTM\shell\open\command",
            @"SOFTWARE\Wow6432Node\Clients\StartMenuInternet\Microsoft Edge\shell\open\command",
            @"SOFTWARE\Wow6432Node\Classes\MSEdgeHTM\shell\open\command"
        };
        return hklmChromeKeysToSearch;
    }

    protected override List<string> GetHkcuKeys()
    {
        // Besides the Edge entries, this list also holds the generic http and https handler
        // commands.
        var hkcuChromeKeysToSearch = new List<string>
        {
            @"Software\Classes\http\shell\open\command",
            @"Software\Classes\https\shell\open\command",
            @"Software\Classes\MSEdgeHTM\shell\open\command",
            @"Software\Clients\StartMenuInternet\Microsoft Edge\shell\open\command",
            @"Software\Wow6432Node\Classes\MSEdgeHTM\shell\open\command"
        };
        return hkcuChromeKeysToSearch;
    }

    protected override List<string> GetHkcrKeys()
    {
        var hkcrChromeKeysToSearch = new List<string>
            { @"MSEdgeHTM\shell\open\command" };
        return hkcrChromeKeysToSearch;
    }
}
