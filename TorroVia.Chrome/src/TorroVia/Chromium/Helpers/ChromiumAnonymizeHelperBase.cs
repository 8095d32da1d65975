using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using TorroVia.Core.Helpers;
using TorroVia.Core.Models;

namespace TorroVia.Chromium.Helpers
{
    /// <summary>
    /// Puts the anonymized user agent parameter into the launch commands of a Chromium browser and
    /// takes it out again: into the shell open commands in the registry that run _binaryExecutable
    /// (the http and https handlers may run another browser), right after the executable, and into
    /// the arguments of the shortcuts to it on the desktop, in the start menu and on the taskbar.
    /// The derived helpers name the executable and the registry keys. The overloads with an event
    /// log serve the Windows service: it acts for the user of the sid, on the shortcuts it is
    /// given, and writes what fails to the event log.
    /// </summary>
    public abstract class ChromiumAnonymizeHelperBase
    {
        private const string _userAgentOption = "--user-agent=";
        private static readonly Regex _userAgentParameter = new Regex(@"\s*--user-agent=(""[^""]*""|\S*)");

        protected ICytaLin _log;
        protected string _binaryExecutable;
        /// <summary>
        /// The browser's open command key below the user's hive, changed for the sid; null or
        /// empty when there is none.
        /// </summary>
        protected string _regSubString;
        protected string _browsername;

        protected abstract List<string> GetHklmKeys();
        protected abstract List<string> GetHkcuKeys();
        protected abstract List<string> GetHkcrKeys();

        #region registry

        /// <summary>
        /// True when the browser has an open command and every one of them has the parameter.
        /// </summary>
        public bool IsRegistryAnonymized()
        {
            var commands = GetCommandKeys().Select(key => ReadCommand(key.Hive, key.SubKey)).Where(IsBrowserCommand).ToList();
            return commands.Count > 0 && commands.All(command => command.Contains(_userAgentOption));
        }

        public bool AnonymizeRegistry(bool enabled, string userAgentParameter)
        {
            var eventId = 0;
            return AnonymizeRegistry(GetCommandKeys(), enabled, userAgentParameter, null, ref eventId);
        }

        /// <summary>
        /// Changes the machine's commands and, instead of those of the current user, the command
        /// below the hive of the sid.
        /// </summary>
        public bool AnonymizeRegistry(bool enabled, string userAgentParameter, string sid, EventLog eventLog, ref int eventId)
        {
            var keys = GetKeys(RegistryHive.LocalMachine, GetHklmKeys()).Concat(GetKeys(RegistryHive.ClassesRoot, GetHkcrKeys())).ToList();
            if (!string.IsNullOrEmpty(sid) && !string.IsNullOrEmpty(_regSubString))
            {
                keys.Add((RegistryHive.Users, $@"{sid}\{_regSubString}"));
            }

            return AnonymizeRegistry(keys, enabled, userAgentParameter, eventLog, ref eventId);
        }

        private bool AnonymizeRegistry(IEnumerable<(RegistryHive Hive, string SubKey)> keys, bool enabled, string userAgentParameter, EventLog eventLog, ref int eventId)
        {
            var result = true;
            foreach (var (hive, subKey) in keys)
            {
                try
                {
                    using var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(subKey, hive, true);
                    var command = key?.GetValue(null) as string;
                    if (IsBrowserCommand(command))
                    {
                        key.SetValue(null, SetUserAgentParameter(command, _binaryExecutable, enabled, userAgentParameter));
                    }
                }
                catch (Exception e)
                {
                    Report($@"Could not change the {_browsername} command {hive}\{subKey}", e, eventLog, ref eventId);
                    result = false;
                }
            }

            return result;
        }

        private IEnumerable<(RegistryHive Hive, string SubKey)> GetCommandKeys()
        {
            return GetKeys(RegistryHive.LocalMachine, GetHklmKeys())
                .Concat(GetKeys(RegistryHive.CurrentUser, GetHkcuKeys()))
                .Concat(GetKeys(RegistryHive.ClassesRoot, GetHkcrKeys()));
        }

        private static IEnumerable<(RegistryHive Hive, string SubKey)> GetKeys(RegistryHive hive, IEnumerable<string> subKeys) => subKeys.Select(subKey => (hive, subKey));

        private string ReadCommand(RegistryHive hive, string subKey)
        {
            try
            {
                using var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(subKey, hive);
                return key?.GetValue(null) as string;
            }
            catch (Exception e)
            {
                _log?.Error($@"Could not read the {_browsername} command {hive}\{subKey}", e);
                return null;
            }
        }

        private bool IsBrowserCommand(string command) => command != null && command.Contains(_binaryExecutable, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The command line without any user agent parameter, or with the given one right after the
        /// executable (after its closing quote); without an executable, at the start, as in the
        /// arguments of a shortcut.
        /// </summary>
        internal static string SetUserAgentParameter(string commandLine, string binaryExecutable, bool enabled, string userAgentParameter)
        {
            var plain = _userAgentParameter.Replace(commandLine ?? string.Empty, string.Empty);
            if (!enabled)
            {
                return plain.Trim();
            }

            var position = binaryExecutable == null ? 0 : plain.IndexOf(binaryExecutable, StringComparison.OrdinalIgnoreCase) + binaryExecutable.Length;
            if (position > 0 && position < plain.Length && plain[position] == '"')
            {
                position++;
            }

            return position == 0 ? $"{userAgentParameter} {plain}".Trim() : plain.Insert(position, " " + userAgentParameter);
        }

        #endregion

        #region shortcuts

        /// <summary>
        /// True when every shortcut to the browser has the parameter (also when there is none).
        /// </summary>
        public bool AreLinksAnonymized()
        {
            var eventId = 0;
            return AreLinksAnonymized(GetLinkPaths(), null, ref eventId);
        }

        public bool AreLinksAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
        {
            return AreLinksAnonymized(GetLinkPaths(linkInfos), eventLog, ref eventId);
        }

        public bool AnonymizeLinks(bool enabled, string userAgentParameter)
        {
            var eventId = 0;
            return AnonymizeLinks(GetLinkPaths(), enabled, userAgentParameter, null, ref eventId);
        }

        public bool AnonymizeLinks(bool enabled, string userAgentParameter, List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
        {
            return AnonymizeLinks(GetLinkPaths(linkInfos), enabled, userAgentParameter, eventLog, ref eventId);
        }

        private bool AreLinksAnonymized(IEnumerable<string> linkPaths, EventLog eventLog, ref int eventId)
        {
            var result = true;
            foreach (var linkPath in linkPaths)
            {
                try
                {
                    var shortcut = OpenBrowserShortcut(linkPath);
                    if (shortcut != null && !((string)shortcut.Arguments).Contains(_userAgentOption))
                    {
                        result = false;
                    }
                }
                catch (Exception e)
                {
                    Report($"Could not read the shortcut {linkPath}", e, eventLog, ref eventId);
                }
            }

            return result;
        }

        private bool AnonymizeLinks(IEnumerable<string> linkPaths, bool enabled, string userAgentParameter, EventLog eventLog, ref int eventId)
        {
            var result = true;
            foreach (var linkPath in linkPaths)
            {
                try
                {
                    var shortcut = OpenBrowserShortcut(linkPath);
                    if (shortcut != null)
                    {
                        shortcut.Arguments = SetUserAgentParameter((string)shortcut.Arguments, null, enabled, userAgentParameter);
                        shortcut.Save();
                    }
                }
                catch (Exception e)
                {
                    Report($"Could not change the shortcut {linkPath}", e, eventLog, ref eventId);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// The shortcut, when it runs the browser's executable; else null.
        /// </summary>
        private dynamic OpenBrowserShortcut(string linkPath)
        {
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));
            var shortcut = shell.CreateShortcut(linkPath);
            return ((string)shortcut.TargetPath).EndsWith(_binaryExecutable, StringComparison.OrdinalIgnoreCase) ? shortcut : null;
        }

        private static IEnumerable<string> GetLinkPaths(List<LinkInfo> linkInfos)
        {
            return linkInfos?.Select(linkInfo => linkInfo?.LinkPath).Where(File.Exists).ToList() ?? new List<string>();
        }

        /// <summary>
        /// The shortcuts on the desktops, in the start menus and in Quick Launch, which holds the
        /// ones pinned to the taskbar.
        /// </summary>
        private static IEnumerable<string> GetLinkPaths()
        {
            var folders = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
                Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu),
                Path.Combine(EnvironmentHelper.LoggedInAppDataPath, @"Microsoft\Internet Explorer\Quick Launch")
            };
            var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true };
            return folders.Where(Directory.Exists).SelectMany(folder => Directory.EnumerateFiles(folder, "*.lnk", options)).ToList();
        }

        #endregion

        private void Report(string message, Exception e, EventLog eventLog, ref int eventId)
        {
            _log?.Error(message, e);
            eventLog?.WriteEntry($"{message}: {e.Message}", EventLogEntryType.Warning, eventId++);
        }
    }
}
