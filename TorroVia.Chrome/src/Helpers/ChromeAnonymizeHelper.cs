/*
 * Supplies the Chrome-specific values that the inherited Chromium anonymize logic works with. The
 * constructor fills inherited fields with the executable name, a per-user ChromeHTML command
 * subkey and the browser name. Three overrides return the shell open command key paths to examine
 * under HKLM, HKCU and HKCR. Each override builds a new list on every call, so a caller can change
 * the result without affecting later calls.
 */
using TorroVia.Chromium.Helpers;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;

namespace TorroVia.Chrome.Helpers
{
    internal sealed class ChromeAnonymizeHelper : ChromiumAnonymizeHelperBase
    {
        /// <summary>
        /// Only the inherited fields are assigned here. The subkey is relative, with no hive
        /// prefix, and matches the ChromeHTML entry in the HKCU list.
        /// </summary>
        internal ChromeAnonymizeHelper(ICytaLin log)
        {
            _log = log;
            _binaryExecutable = "chrome.exe";
            _regSubString = @"Software\Classes\ChromeHTML\shell\open\command";
            _browsername = "chrome";
        }

        /// <summary>
        /// Lists each machine-wide path twice, once normally and once under Wow6432Node, so that
        /// keys written to the 32-bit registry view are also covered.
        /// </summary>
        protected override List<string> GetHklmKeys()
        {
            return new List<string>
            {
                @"SOFTWARE\Clients\StartMenuInternet\Google Chrome\shell\open\command",
                @"SOFTWARE\Clients\StartMenuInternet\chrome.exe\shell\open\command",
                @"SOFTWARE\Classes\ChromeHTML\shell\open\command",
                @"SOFTWARE\Wow6432Node\Clients\StartMenuInternet\Google Chrome\shell\open\command",
                @"SOFTWARE\Wow6432Node\Clients\StartMenuInternet\chrome.exe\shell\open\command",
                @"SOFTWARE\Wow6432Node\Classes\ChromeHTML\shell\open\command"
            };
        }

        /// <summary>
        /// Besides Chrome's own ChromeHTML and StartMenuInternet commands, this includes the
        /// per-user http and https protocol handler commands.
        /// </summary>
        protected override List<string> GetHkcuKeys()
        {
            return new List<string>
            {
                @"Software\Classes\http\shell\open\command",
                @"Software\Classes\https\shell\open\command",
                @"Software\Classes\ChromeHTML\shell\open\command",
                @"Software\Clients\StartMenuInternet\Google Chrome\shell\open\command",
                @"Software\Wow6432Node\Classes\ChromeHTML\shell\open\command"
            };
        }

        /// <summary>
        /// HKCR paths start at the class name, so only the bare ChromeHTML command path is needed.
        /// </summary>
        protected override List<string> GetHkcrKeys()
        {
            return new List<string>
            {
                @"ChromeHTML\shell\open\command"
            };
        }
    }
}
