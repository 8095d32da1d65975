using TorroVia.Chromium.Helper;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;

namespace TorroVia.Chrome.Helper;

   /// <summary>
   /// Chrome-specific settings for the Chromium base: executable, browser name and the registry
   /// keys that may hold Chrome's launch command.
   /// </summary>
   internal class ChromeAnonymizeHelper : ChromiumAnonymizeHelperBase
   {
       internal ChromeAnonymizeHelper(ICytaLin log)
       {
           _log = log;
           this._binaryExecutable = "chrome.exe";
           // This path has no hive prefix, so it is relative to whichever hive the base class
           // opens. It repeats the ChromeHTML entry listed under HKCU.
           this._regSubString = "Software\\Classes\\ChromeHTML\\shell\\open\\command";
           this._browsername = "chrome";
       }
   
       /// <summary>
       /// Each entry is checked both in the native view and under Wow6432Node, so 32-bit and 64-bit
       /// registrations are both covered.
       /// </summary>
       protected override List<string> GetHklmKeys()
       {
           return new List<string>
           {
               "SOFTWARE\\Clients\\StartMenuInternet\\Google Chrome\\shell\\open\\command",
               "SOFTWARE\\Clients\\StartMenuInternet\\chrome.exe\\shell\\open\\command",
               "SOFTWARE\\Classes\\ChromeHTML\\shell\\open\\command",
               "SOFTWARE\\Wow6432Node\\Clients\\StartMenuInternet\\Google Chrome\\shell\\open\\command",
               "SOFTWARE\\Wow6432Node\\Clients\\StartMenuInternet\\chrome.exe\\shell\\open\\command",
               "SOFTWARE\\Wow6432Node\\Classes\\ChromeHTML\\shell\\open\\command"
           };
       }
   
       protected override List<string> GetHkcuKeys()
       {
           // The http and https handlers may point at another default browser.
           return new List<string>
           {
               "Software\\Classes\\http\\shell\\open\\command",
               "Software\\Classes\\https\\shell\\open\\command",
               "Software\\Classes\\ChromeHTML\\shell\\open\\command",
               "Software\\Clients\\StartMenuInternet\\Google Chrome\\shell\\open\\command",
               "Software\\Wow6432Node\\Classes\\ChromeHTML\\shell\\open\\command"
           };
       }
   
       protected override List<string> GetHkcrKeys()
       {
           return new List<string>
           {
               "ChromeHTML\\shell\\open\\command"
           };
       }
   }
