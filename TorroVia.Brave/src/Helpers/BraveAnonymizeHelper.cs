/*
 * Supplies Brave-specific values to the shared Chromium anonymize logic. The constructor fills the
 * base's executable name, registry subkey and browser name. The three overrides return the Brave
 * registry key paths for each hive. BraveBrowser creates one instance and calls the inherited
 * anonymize and check methods on it, while the internal getters expose the same lists to other
 * code in the assembly.
 */
using CytaLin.Commons.Interfaces;
using TorroVia.Chromium.Helpers;
using System.Collections.Generic;

namespace TorroVia.Brave.Helpers
{
    /// <summary>
    /// Helper class for Anonymizing the Brave browser
    /// </summary>
    internal sealed class BraveAnonymizeHelper : ChromiumAnonymizeHelperBase
    {
        /// <summary>
        /// All four fields belong to the base class and are set here, before any inherited method
        /// can read them; the subkey is also one of the HKCU entries below.
        /// </summary>
        internal BraveAnonymizeHelper(ICytaLin log)
        {
            _log = log;
            _binaryExecutable = "brave.exe";
            _regSubString = @"Software\Classes\BraveHTML\shell\open\command";
            _browsername = "brave";
        }

        internal List<string> GetRegistryKeysHklm()
        {
            return GetHklmKeys();
        }

        internal List<string> GetRegistryKeysHkcu()
        {
            return GetHkcuKeys();
        }

        internal List<string> GetRegistryKeysHkcr()
        {
            return GetHkcrKeys();
        }

        /// <summary>
        /// Each override builds a new list on every call, so a caller that edits the returned list
        /// changes nothing held here; HKLM covers both the native and the Wow6432Node paths.
        /// </summary>
        protected override List<string> GetHklmKeys()
        {
            return new List<string>
            {
                @"SOFTWARE\Clients\StartMenuInternet\Brave\shell\open\command",
                @"SOFTWARE\Classes\BraveHTML\shell\open\command",
                @"SOFTWARE\Wow6432Node\Clients\StartMenuInternet\Brave\shell\open\command",
                @"SOFTWARE\Wow6432Node\Classes\BraveHTML\shell\open\command"
            };
        }

        /// <summary>
        /// Besides Brave's own keys, HKCU also lists the per-user http and https open commands.
        /// </summary>
        protected override List<string> GetHkcuKeys()
        {
            return new List<string>
            {
                @"Software\Classes\http\shell\open\command",
                @"Software\Classes\https\shell\open\command",
                @"Software\Classes\BraveHTML\shell\open\command",
                @"Software\Clients\StartMenuInternet\Brave\shell\open\command",
                @"Software\Wow6432Node\Classes\BraveHTML\shell\open\command"
            };
        }

        protected override List<string> GetHkcrKeys()
        {
            return new List<string>
            {
                @"BraveHTML\shell\open\command"
            };
        }
    }
}
