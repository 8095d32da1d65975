/*
 * Finds a Gecko-family browser on Windows. Its executable comes from registry paths supplied by
 * derived classes, and its profiles come from profiles.ini or, if that file is absent, from a scan
 * for folders holding prefs.js. Each profile's prefs.js is wrapped as a GeckoSettingFile, and the
 * settings and user-agent methods read and write preferences through those files. The browser
 * counts as installed only when an executable path is known and at least one valid profile exists.
 * Derived classes supply the registry paths, the version and the backup and cleaning strategy
 * lists. Extension and cookie queries are forwarded to providers built in the constructor.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Models.Cookies;
using TorroVia.Core.Models.Extensions;
using TorroVia.Core.Service;
using TorroVia.Gecko.Models.Settings;
using CytaLin.Commons.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;


namespace TorroVia.Gecko.Models
{
  
    /// <summary>
    /// Base for all Gecko browser
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.BrowserBase" />
    /// <seealso cref="IBrowserExtensionInfoProvider" />
    /// <seealso cref="ICookieStatisticsProvider" />
    public abstract class GeckoBrowserBase : BrowserBase, IBrowserExtensionInfoProvider, ICookieStatisticsProvider
    {
        /// <summary>
        /// A profile folder is valid only if it contains this file. It is also the file that each
        /// profile's setting file wraps.
        /// </summary>
        protected const string _preferenceFileName = "prefs.js";
        /// <summary>
        /// This suffix is stripped from a path, compared case-insensitively, before profiles.ini is
        /// looked up. The ini is then searched in the parent of a folder whose name ends in
        /// PROFILES.
        /// </summary>
        protected const string _profilesString = "PROFILES";
        protected const string _profilesFileName = "profiles.ini";

        /// <summary>
        /// Built from this instance in the constructor. The explicit IBrowserExtensionInfoProvider
        /// members forward their calls to it.
        /// </summary>
        protected readonly IBrowserExtensionInfoProvider _extensionInfoProvider;
        /// <summary>
        /// Derived classes fill these lists through InitBackupStrategies and
        /// InitCleaningStrategies. The getters below return them as they stand, which is null until
        /// they are assigned.
        /// </summary>
        protected List<IBackupStrategy> _backupStrategies;
        protected List<ICleaningStrategy> _cleaningStrategies;

        /// <summary>
        /// Gets the registry keys which point to the installation location of the browsers executable
        /// </summary>
        /// <returns></returns>
        protected abstract List<string> GetRegistryKeys();

        /// <summary>
        /// Initializes the executable version.
        /// </summary>
        /// <returns></returns>
        protected abstract string InitVersion();

        /// <summary>
        /// Inits the cleaning strategies.
        /// </summary>
        protected abstract void InitCleaningStrategies();

        /// <summary>
        /// Inits the backup strategies.
        /// </summary>
        protected abstract void InitBackupStrategies();

        protected GeckoBrowserBase(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings appSettings, BrowserType browserType, string defaultProcessName, string defaultUserDataPathPart)
            : base(log, storageService, recommendationService, appSettings, browserType, defaultProcessName, defaultUserDataPathPart)
        {
            // Both providers are handed this instance, so they work on this browser's profiles and
            // settings.
            _extensionInfoProvider = new BrowserExtensionInfoProvider(this);
            CookieProvider = new BrowserCookieProvider(this, _log);
        }

        #region profile helper methods

        /// <summary>
        /// Gets the profiles by path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private List<IProfile> GetProfilesByPath(string path)
        {
            // If profiles.ini exists, profiles come from its Profile* sections. If not, each
            // subfolder of path that passes IsValidProfile becomes a profile named after the
            // folder, marked as neither default nor relative.
            var profilesIniFile = GetProfilesIniFile(path);
            var profiles = new List<IProfile>();

            if (profilesIniFile != null)
            {
                // Only sections whose name starts with Profile, in any case, are read; all other
                // sections are ignored.
                var profileSections = profilesIniFile.Sections.Where(x => x.Key.StartsWith(@"Profile", StringComparison.OrdinalIgnoreCase)).Select(section => section.Key);
                foreach (var section in profileSections)
                {
                    var profileName = profilesIniFile[section, @"Name"];
                    var profilePath = profilesIniFile[section, @"Path"];
                    // A missing or non-numeric IsRelative parses as 0, so the path is treated as
                    // absolute. The Default flag read further down behaves the same way.
                    int.TryParse(profilesIniFile[section, @"IsRelative"], out var isRelative);
                    if (isRelative == 1)
                    {
                        // Relative paths carry a Profiles/ prefix. Removing it and combining the
                        // rest with _profilesPath turns, for example, Profiles/abc.default into
                        // _profilesPath\abc.default.
                        profilePath = profilePath?.Replace(@"Profiles/", @"");
                    }

                    if (!string.IsNullOrEmpty(profilePath))
                    {
                        if (isRelative == 1)
                        {
                            profilePath = Path.Combine(_profilesPath, profilePath);
                        }

                        // Sections with no name, a missing folder or no prefs.js are skipped
                        // without any log entry.
                        if (IsValidProfile(profileName, profilePath))
                        {
                            int.TryParse(profilesIniFile[section, @"Default"], out var isDefault);
                            // Default=1 marks the default profile; the relative flag is also
                            // stored on the profile.
                            profiles.Add(new GeckoProfile(profileName, profilePath, _browserType, isDefault == 1, isRelative == 1, _log));
                        }
                    }
                }
            }
            else
            {
                try
                {
                    // Any error while enumerating the folders ends the scan, and the profiles
                    // found up to that point are kept.
                    foreach (var subfolder in Directory.EnumerateDirectories(path))
                    {
                        var profileDirectory = new DirectoryInfo(subfolder);
                        if (IsValidProfile(profileDirectory.Name, subfolder))
                        {
                            profiles.Add(new GeckoProfile(profileDirectory.Name, subfolder, _browserType, false, false, _log));
                        }
                    }
                }
                catch
                {
                    // ignored
                }
            }

            return profiles;
        }

        #region valid profile methods

        /// <summary>
        /// Determines whether [is valid profile] [the specified profile path].
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        /// <param name="profilePath">The profile path.</param>
        /// <returns>
        ///   <c>true</c> if [is valid profile] [the specified profile path]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidProfile(string profileName, string profilePath)
        {
            // All three checks must pass. A blank name is rejected before the file system is
            // touched.
            if (string.IsNullOrWhiteSpace(profileName))
            {
                return false;
            }

            if (!Directory.Exists(profilePath))
            {
                return false;
            }

            if (!File.Exists(Path.Combine(profilePath, _preferenceFileName)))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region profiles information

        /// <summary>
        /// Gets the profiles ini file of the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private static IniFile GetProfilesIniFile(string path)
        {
            var profilesIniPath = GetProfileIniPath(path);

            if (!File.Exists(profilesIniPath))
            {
                return null;
            }

            return new IniFile(profilesIniPath);
        }

        /// <summary>
        /// Gets the profile ini path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private static string GetProfileIniPath(string path)
        {
            // Example: a path ending in ...\Profiles becomes ...\ and resolves to
            // ...\profiles.ini. Any other path gets profiles.ini appended directly.
            if (path.EndsWith(_profilesString, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(0, path.Length - _profilesString.Length);
            }
            else if (path.EndsWith(_profilesString + "\\", StringComparison.OrdinalIgnoreCase))
            {
                // This is the same case with a trailing backslash, so 9 characters are removed
                // instead of 8.
                path = path.Substring(0, path.Length - (_profilesString + "\\").Length);
            }

            return Path.Combine(path, _profilesFileName);
        }

        #endregion

        #endregion

        #region IBrowser

        /// <summary>
        /// Gets the default TorroVia storage location.
        /// </summary>
        /// <returns></returns>
        public override string GetDefaultProfilesPath()
        {
            // Combines EnvironmentHelper.LoggedInAppDataPath with the _defaultUserDataPathPart
            // given to the constructor.
            return Path.Combine(EnvironmentHelper.LoggedInAppDataPath, _defaultUserDataPathPart);
        }

        public override string GetDefaultExecutablePath()
        {
            // Keys are tried in the order GetKeys builds them, which puts current user before
            // local machine for each registry path. Null keys are skipped, and the first existing
            // executable found wins.
            foreach (var key in GetKeys().Where(x => x != null))
            {
                var path = GetExecutable(key);
                if (path != null)
                {
                    return path;
                }
            }

            return null;
        }

        private string GetExecutable(RegistryKey key)
        {
            // The key's default value is checked first. File.Exists returns false for null, so a
            // missing or non-string value falls through to the subkey search.
            var appPath = key.GetValue("") as string;
            if (File.Exists(appPath))
            {
                return appPath;
            }

            var names = key.GetSubKeyNames();
            
            // Each subkey is then checked for a child named exactly Main (case-sensitive), and
            // that child's PathToExe value must point to an existing file.
            foreach (var name in names)
            {
                var mainSubKey = GetMainSubKey(key, name);
                if (mainSubKey != null)
                {
                    appPath = mainSubKey.GetValue("PathToExe") as string;
                    if (File.Exists(appPath))
                    {
                        return appPath;
                    }
                }
            }

            return null;
        }

        private RegistryKey GetMainSubKey(RegistryKey key, string subKeyName)
        {
            try
            {
                if (key != null)
                {
                    // The named subkey is disposed when the block ends; only the Main key opened
                    // from it is returned to the caller.
                    using (var subkey = key.OpenSubKey(subKeyName))
                    {
                        if (subkey != null)
                        {
                            if (subkey.GetSubKeyNames().Any(x => x.Equals("Main")))
                            {
                                return subkey.OpenSubKey("Main");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A registry error is logged and treated as if no Main key existed.
                _log?.Error("Error while getting Main sub-key", e);
            }

            return null;
        }

        protected List<RegistryKey> GetKeys()
        {
            var list = new List<RegistryKey>();
            foreach (var registryKey in GetRegistryKeys())
            {
                // Adds two entries per registry path, current user first and then local machine.
                // GetDefaultExecutablePath skips any null entries.
                list.Add(RegistryViewHelper.Get32BitOr64BitRegistryKey(registryKey, RegistryHive.CurrentUser, false));
                list.Add(RegistryViewHelper.Get32BitOr64BitRegistryKey(registryKey, RegistryHive.LocalMachine, false));
            }

            return list;
        }



        #region settings

        /// <summary>
        /// Gets all setting file located in all profile folders.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<ISettingFile> GetAllProfileSettingFiles()
        {
            // all setting files which were found in the profiles
            var returnList = new List<SettingFile>();
            // Profiles whose prefs.js content did not load are left out of the list.
            foreach (var browserProfile in GetProfiles())
            {
                var settingFile = GetProfileSettingFile(browserProfile);

                if (settingFile is not null)
                {
                    returnList.Add(settingFile);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Gets the profile setting file.
        /// </summary>
        /// <param name="browserProfile">The browser profile.</param>
        /// <returns></returns>
        private SettingFile GetProfileSettingFile(IProfile browserProfile)
        {
            var settingFile = new GeckoSettingFile($@"{Path.Combine(browserProfile.FullPath, _preferenceFileName)}", _log);
            // Returns null unless the content was loaded; GetAllProfileSettingFiles uses that null
            // to skip the profile.
            return settingFile.ContentLoaded ? settingFile : null;
        }

        /// <summary>
        /// Gets all browser setting files.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<ISettingFile> GetAllSettingFiles()
        {
            // Returns exactly the list from GetAllProfileSettingFiles, so every setting operation
            // goes through the profile prefs.js files.
            return GetAllProfileSettingFiles();
        }

        #endregion

        #region profiles


        /// <summary>
        /// Gets the profiles.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IProfile> GetProfiles()
        {
            // If the profiles folder is missing, an empty list is returned without looking for
            // profiles.ini.
            if (!Directory.Exists(_profilesPath))
            {
                return new List<IProfile>();
            }

            return GetProfilesByPath(_profilesPath);
        }
        #endregion

        #region information

        /// <summary>
        /// Determines whether this instance is installed.
        /// </summary>
        /// <returns></returns>
        public override bool IsInstalled()
        {
            try
            {
                // The checks run in order: no executable path, then an executable missing outside
                // WindowsApps, then no valid profile. Any one of them means not installed.
                if (_executablePath == null)
                {
                    _log?.Info($@"No {_browserType} installation found. No executable found.");
                    return false;
                }

                if (!File.Exists(_executablePath))
                {
                    // A path containing WindowsApps is accepted even when File.Exists fails for
                    // it, and the check goes on to the profiles.
                    if (_executablePath.Contains(@"WindowsApps"))
                    {
                        _log?.Info($@"Windows Store installation of {_browserType} found.");
                    }
                    else
                    {
                        _log?.Info($@"No {_browserType} installation found. Executable {_executablePath ?? ""} does not exist.");

                        return false;
                    }
                }

                // Installation also requires at least one valid profile, found either through
                // profiles.ini or through the folder scan.
                if (GetProfiles().Any())
                {
                    return true;
                }

                _log?.Info($@"No valid {_browserType} installation found. No valid profiles.");
                return false;
            }
            catch (Exception e)
            {
                // Any exception, for example from file access, is logged and reported as not
                // installed.
                _log?.Error($@"Error while determining {_browserType} installation status.", e);
                return false;
            }
        }
        #endregion

        #region browser

        /// <summary>
        /// Launches the browser.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void LaunchBrowser(string args = null)
        {
            // Without an existing executable nothing is started; only an error is logged.
            if (!File.Exists(_executablePath))
            {
                _log?.Error($@"{_browserType} executable not found ({_executablePath})");
                return;
            }

            try
            {
                // With UseShellExecute false the executable is started directly and args are
                // passed unchanged. Start failures are logged, not thrown.
                var startinfo = new ProcessStartInfo { FileName = _executablePath, Arguments = args, UseShellExecute = false };
                var process = new Process { StartInfo = startinfo, EnableRaisingEvents = true };
                process.Start();
            }
            catch (Exception e)
            {
                _log?.Error($@"Error while starting {_browserType} process ({_executablePath} {args})", e);
            }
        }

        /// <summary>
        /// Gets the recommendation service.
        /// </summary>
        /// <returns></returns>
        public override RecommendationService GetRecommendationService()
        {
            return _recommendationService;
        }
        #endregion

        /// <summary>
        /// Gets the backup strategies.
        /// </summary>
        /// <returns></returns>
        public override List<IBackupStrategy> GetBackupStrategies()
        {
            return _backupStrategies;
        }

        /// <summary>
        /// Gets the cleaning strategies.
        /// </summary>
        /// <returns></returns>
        public override List<ICleaningStrategy> GetCleaningStrategies()
        {
            return _cleaningStrategies;
        }

        #endregion

        #region IBrowserExtensionInfoProvider

        bool IBrowserExtensionInfoProvider.IsExtensionInstalled(string extensionId, bool checkForAllProfiles)
        {
            // These explicit interface members forward their calls to the provider created in the
            // constructor.
            return _extensionInfoProvider.IsExtensionInstalled(extensionId, checkForAllProfiles);
        }

        bool IBrowserExtensionInfoProvider.IsExtensionActive(string extensionId, bool checkForAllProfiles)
        {
            return _extensionInfoProvider.IsExtensionActive(extensionId, checkForAllProfiles);
        }

        #endregion

        #region IAnonymize (declared by the derived browsers)


        public bool IsUserAgentAnonymized()
        {
            // Returns true only if every setting file has an override preference containing the
            // marker text. A read error returns false, and with no setting files the result is
            // true.
            foreach (var file in GetAllSettingFiles())
            {
                try
                {
                    var result = file.ReadStringSetting(prefName: "general.useragent.override", defaultValue: null);
                    if (result == null || !result.Contains("anonymized by Obrotia"))
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _log?.Error($"Error while anonymizing browser {_browserType} #1", ex);
                    return false;
                }
            }

            return true;
        }

        public bool IsUserAgentAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
        {
            throw new NotImplementedException();
        }

        public bool SetUserAgentAnonymized(bool enabled)
        {
            // The override string is built once from _version and written to every profile.
            var namedValue = UserAgentHelper.GetFireFoxAnonymizedString(_version);

            foreach (var file in GetAllSettingFiles())
            {
                try
                {
                    if (enabled)
                    {
                        // The first file whose write or removal reports failure ends the loop with
                        // false. An exception, by contrast, is logged and the loop moves on to the
                        // next file.
                        if (!file.WriteStringSetting("general.useragent.override", namedValue))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!file.RemoveSetting("general.useragent.override"))
                        {
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log?.Error($"Error while anonymizing browser {_browserType} #2", ex);
                }
            }

            // Success is confirmed by reading all files back: the anonymized state must now equal
            // enabled.
            return IsUserAgentAnonymized() == enabled;
        }

        public bool SetUserAgentAnonymized(bool enabled, List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ICookieStatisticsProvider

        public IEnumerable<string> GetToBeDeletedCookies()
        {
            // Takes the first cleaning strategy for cookies and asks it for the host values of the
            // entries it would delete. Returns null when no such strategy exists.
            return _cleaningStrategies.FirstOrDefault(x => x.CleaningDataType == CleaningDataType.Cookies)?.GetToBeDeletedEntries("host");
        }

        #endregion
    }
}
