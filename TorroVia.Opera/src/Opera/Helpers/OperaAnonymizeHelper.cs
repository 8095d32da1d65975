using System.Collections.Generic;
using TorroVia.Chromium.Helpers;
using TorroVia.Chromium.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Helpers
{
    /// <summary>
    /// Supplies the Opera-specific names and registry key lists used by the shared Chromium
    /// user-agent helper.
    /// </summary>
    internal sealed class OperaAnonymizeHelper : ChromiumAnonymizeHelperBase
    {
        internal OperaAnonymizeHelper(ICytaLin log)
        {
            _log = log;
            // Shortcuts and commands are matched on launcher.exe, not opera.exe.
            _binaryExecutable = "launcher.exe";
            _regSubString = null;
            _browsername = "opera";
        }

        protected override List<string> GetHklmKeys()
        {
            return new List<string>
            {
                "Software\\Classes\\Applications\\OperaStable\\shell\\open\\command",
                "Software\\Classes\\OperaStable\\shell\\open\\command",
                "Software\\Wow6432Node\\Classes\\OperaStable\\shell\\open\\command"
            };
        }

        protected override List<string> GetHkcuKeys()
        {
            // The current-user list also covers the generic http and https open commands, not only
            // Opera's own keys.
            return new List<string>
            {
                "Software\\Classes\\http\\shell\\open\\command",
                "Software\\Classes\\https\\shell\\open\\command",
                "Software\\Classes\\Applications\\opera.exe\\shell\\open\\command",
                "Software\\Classes\\OperaStable\\shell\\open\\command",
                "Software\\Clients\\StartMenuInternet\\OperaStable\\shell\\open\\command",
                "Software\\Wow6432Node\\Classes\\OperaStable\\shell\\open\\command"
            };
        }

        protected override List<string> GetHkcrKeys()
        {
            return new List<string>
            {
                "OperaStable\\shell\\open\\command"
            };
        }
    }
}
