/*
 * Resolves folders the application needs: its own executable folder, per-user local app-data
 * folders for a company and app, the language assets folder, and the install folder that holds the
 * NordaZa launcher. App-data folders are created on disk as a side effect of asking for their
 * path. The install folder is read from the machine-wide Uninstall registry keys, first in the
 * 32-bit view and then in the 64-bit view on 64-bit Windows. Within each view, the "_is1"-suffixed
 * key is tried before the bare SetupAppId. The launcher search then checks the install folder, the
 * application folder and each one's parent, in that order. Registry and file errors go to the
 * optional log and count as not found.
 */
using AlbeLix.Models;
using AbLog.Commons.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Threading;

namespace AlbeLix.Helpers
{
    public static class ApplicationPathHelper
    {
        public static string GetApplicationPath()
        {
            var callingAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null when no managed executable started the process.
            if (callingAssembly == null)
            {
                // This can be null e.g. in NUnit Test-Explorer tests, then we fall back to AppDomain.CurrentDomain.BaseDirectory
                var fallback = AppDomain.CurrentDomain.BaseDirectory;
                return fallback;
            }

            // The result is the entry assembly's folder, without a trailing separator.
            return Path.GetDirectoryName(callingAssembly.Location);
        }

        public static string GetApplicationJsonSettingsPath(string companyName, string appName)
        {
            // Only the file path is built; the company and app folders are created, but
            // Settings.json itself is not.
            return Path.Combine(GetApplicationLocalAppDataPath(companyName, appName), "Settings.json");
        }

        public static string GetApplicationJsonSettingsPath(AppInformation appInformation)
        {
            // A null appInformation passes two nulls on, so the name guard below throws
            // ArgumentNullException for companyName.
            return GetApplicationJsonSettingsPath(appInformation?.CompanyName, appInformation?.AppName);
        }

        public static string GetApplicationLocalAppDataPath(AppInformation appInformation)
        {
            Guard.ThrowIfNull(appInformation, nameof(appInformation));
            return GetApplicationLocalAppDataPath(appInformation.CompanyName, appInformation.AppName);
        }

        /// <summary>
        /// For companyName "Co" and appName "App", this returns LocalApplicationData\Co\App and
        /// creates both levels if they are missing.
        /// </summary>
        public static string GetApplicationLocalAppDataPath(string companyName, string appName)
        {
            // Empty or whitespace-only names are rejected as well, so the path is never just the
            // LocalApplicationData root.
            Guard.ThrowIfNullOrWhitespace(companyName, nameof(companyName));
            Guard.ThrowIfNullOrWhitespace(appName, nameof(appName));
            string pathToApp = Path.Combine(GetCompanyLocalAppDataPath(companyName), appName);
            if (!Directory.Exists(pathToApp))
            {
                Directory.CreateDirectory(pathToApp);
            }
            return pathToApp;
        }

        public static string GetCompanyLocalAppDataPath(string companyName)
        {
            Guard.ThrowIfNullOrWhitespace(companyName, nameof(companyName));
            string pathToCompany = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName);
            if (!Directory.Exists(pathToCompany))
            {
                Directory.CreateDirectory(pathToCompany);
            }
            return pathToCompany;
        }

        public static string GetLanguageFolderPath()
        {
            string languagePath = Path.Combine(GetApplicationPath(), "Assets");
            // The combined path always contains "Assets" at this point, so the check passes and
            // the result is <app folder>\Assets\Languages.
            if (!string.IsNullOrEmpty(languagePath))
            {
                languagePath = Path.Combine(languagePath, "Languages");
            }

            return languagePath;
        }

        public static string GetTranslatorPath()
        {
            return Path.Combine(GetApplicationPath(), "AbTranslator.exe");
        }

        private const string _nordaZaExeName = "NordaZa.exe";
        private const string _registryEntryUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>
        /// When the launcher is not found, the method returns null if a file path was requested,
        /// and otherwise the install folder, which may itself be null. It throws ArgumentException
        /// when SetupAppId is unset.
        /// </summary>
        public static string GetNordaZaPath(AppInformation appInfo, bool includeFileName = true, IAbLog log = null)
        {
            string installFolder = GetInstallFolderPath(appInfo, log);
            string launcherFolder = FindNordaZaFolder(installFolder, GetApplicationPath(), log);
            if (launcherFolder == null)
            {
                return includeFileName ? null : installFolder;
            }
            return includeFileName ? Path.Combine(launcherFolder, _nordaZaExeName) : launcherFolder;
        }

        public static string FindNordaZaPath(IAbLog log = null)
        {
            // No registry lookup is done here; only the application folder and its parent are
            // searched.
            string launcherFolder = FindNordaZaFolder(null, GetApplicationPath(), log);
            return launcherFolder == null ? null : Path.Combine(launcherFolder, _nordaZaExeName);
        }

        public static string GetInstallFolderPath(AppInformation appInfo, IAbLog log = null)
        {
            Guard.ThrowIfNull(appInfo, nameof(appInfo));
            // The literal "SetupAppIdPlaceholder" is treated the same as an empty id.
            if (string.IsNullOrEmpty(appInfo.SetupAppId) || appInfo.SetupAppId.Equals("SetupAppIdPlaceholder"))
            {
                throw new ArgumentException($"SetupAppId in AppInformation is not set", nameof(appInfo));
            }
            // The bare-id key is opened only when the "_is1" key does not exist. If the "_is1" key
            // exists but has no usable InstallLocation, the bare key is not tried in this view.
            using (RegistryKey key = GetProgramKey(log, RegistryView.Registry32, appInfo.SetupAppId + "_is1", false)
                ?? GetProgramKey(log, RegistryView.Registry32, appInfo.SetupAppId, false))
            {
                if (key != null)
                {
                    string location = key.GetValue("InstallLocation")?.ToString();
                    // Directory.Exists returns false for null, so a missing value or a folder that
                    // no longer exists falls through to the next lookup.
                    if (Directory.Exists(location))
                    {
                        return location;
                    }
                }
            }
            // On 32-bit Windows only the 32-bit view is searched, and a miss there returns null.
            if (WindowsVersionHelper.Is64bit())
            {
                using (RegistryKey key = GetProgramKey(log, RegistryView.Registry64, appInfo.SetupAppId + "_is1", false)
                    ?? GetProgramKey(log, RegistryView.Registry64, appInfo.SetupAppId, false))
                {
                    if (key != null)
                    {
                        string location = key.GetValue("InstallLocation")?.ToString();
                        if (Directory.Exists(location))
                        {
                            return location;
                        }
                    }
                }
            }
            return null;
        }

        internal static string FindNordaZaFolder(string installFolder, string applicationFolder, IAbLog log = null)
        {
            // Candidates are produced lazily, so the search stops at the first folder that
            // contains the executable.
            foreach (string folder in GetNordaZaFolderCandidates(installFolder, applicationFolder))
            {
                try
                {
                    if (File.Exists(Path.Combine(folder, _nordaZaExeName)))
                    {
                        return folder;
                    }
                }
                catch (Exception e)
                {
                    // A failed check, such as one caused by an invalid path, is logged, and the
                    // search moves on to the next candidate.
                    log?.Warn($"Could not check for {_nordaZaExeName} in '{folder}'", e);
                }
            }
            log?.Warn($"{_nordaZaExeName} not found (install folder: '{installFolder}', application folder: '{applicationFolder}')");
            return null;
        }

        private static IEnumerable<string> GetNordaZaFolderCandidates(params string[] folders)
        {
            // Comparison ignores case, so an install folder equal to the application folder is
            // probed only once.
            var seenFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string folder in folders)
            {
                if (string.IsNullOrWhiteSpace(folder))
                {
                    continue;
                }
                // Trailing separators are trimmed so that GetDirectoryName returns the real
                // parent. For example, "D:\Prog\App\" yields the candidate "D:\Prog\App" and then
                // its parent "D:\Prog".
                string candidateFolder = folder.TrimEnd('\\', '/');
                if (IsNordaZaFolderCandidateValid(candidateFolder, seenFolders))
                {
                    yield return candidateFolder;
                }
                string parentFolder;
                try
                {
                    // For a drive root, GetDirectoryName can return null, which the validity check
                    // rejects.
                    parentFolder = Path.GetDirectoryName(candidateFolder);
                }
                catch (ArgumentException)
                {
                    // Paths that GetDirectoryName rejects skip only the parent; the folder itself
                    // may already have been yielded.
                    continue;
                }
                if (IsNordaZaFolderCandidateValid(parentFolder, seenFolders))
                {
                    yield return parentFolder;
                }
            }
        }

        private static bool IsNordaZaFolderCandidateValid(string candidateFolder, ISet<string> seenFolders)
        {
            // HashSet.Add returns false for a folder already seen, so this one call both filters
            // duplicates and records the folder.
            return !string.IsNullOrWhiteSpace(candidateFolder) && seenFolders.Add(candidateFolder.TrimEnd('\\', '/'));
        }

        /// <summary>
        /// The base key and the Uninstall key are disposed here. Only the returned program key
        /// remains open, and the caller's using block disposes it.
        /// </summary>
        private static RegistryKey GetProgramKey(IAbLog log, RegistryView view, string id, bool write)
        {
            try
            {
                using (var localKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                {
                    using (var uninstallKey = localKey32.OpenSubKey(_registryEntryUninstall, write))
                    {
                        return uninstallKey?.OpenSubKey(id, write);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions such as denied registry access are logged and returned as null, so
                // the caller moves on to its next lookup.
                log?.Error($"Error while getting registry key", e);
                return null;
            }
        }
    }
}
