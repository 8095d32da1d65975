using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TorroVia.Chromium.Interfaces;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Models.Cookies;
using TorroVia.Core.Models.Extensions;
using TorroVia.Core.Service;

namespace TorroVia.Chromium.Models
{
    /// <summary>
    /// Base of the Chromium browsers. The profiles are the entries of profile.info_cache in the
    /// Local State file of the user data folder (the profiles path) whose folder holds a
    /// Preferences file, the file every profile setting is read from and written to. The install
    /// folder and, when the executable has none, the version come from the registry. The derived
    /// constructor fills the strategy lists.
    /// </summary>
    public abstract class ChromiumBrowserBase : BrowserBase, ILocalStateProvider, ICookieStatisticsProvider, IBrowserExtensionInfoProvider
    {
        protected const string _preferenceFileName = "Preferences";
        protected const string _localStateFileName = "Local State";

        private readonly IBrowserExtensionInfoProvider _extensionInfoProvider;
        protected List<IBackupStrategy> _backupStrategies;
        protected List<ICleaningStrategy> _cleaningStrategies;

        protected ChromiumBrowserBase(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings appSettings,
            BrowserType browserType, string defaultProcessName, string defaultUserDataPathPart)
            : base(log, storageService, recommendationService, appSettings, browserType, defaultProcessName, defaultUserDataPathPart)
        {
            _extensionInfoProvider = new BrowserExtensionInfoProvider(this);
            CookieProvider = new BrowserCookieProvider(this, _log);
        }

        /// <summary>
        /// The folder the executable is installed in, or null.
        /// </summary>
        protected abstract string GetBrowserInstallPath();

        /// <summary>
        /// The names of the browser's keys under ...\CurrentVersion\Uninstall.
        /// </summary>
        protected abstract IEnumerable<string> GetRegistryUninstallPathSuffixes();

        protected abstract void InitBackupStrategies();

        protected abstract void InitCleaningStrategies();

        /// <summary>
        /// A registry path value without quotes, a trailing executable name or a trailing
        /// backslash, e.g. "C:\App\" or "\"C:\App\app.exe\"" gives "C:\App".
        /// </summary>
        protected string RemoveInstallPathSuffix(object regValue)
        {
            var path = regValue.ToString().Trim().Trim('"');
            if (path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(0, Math.Max(path.LastIndexOf('\\'), 0));
            }

            return path.TrimEnd('\\');
        }

        public override string GetDefaultExecutablePath()
        {
            var installPath = GetBrowserInstallPath();
            return string.IsNullOrEmpty(installPath) ? null : Path.Combine(installPath, _defaultProcessName + ".exe");
        }

        public virtual string GetBrowserUserDataPath() => _profilesPath;

        /// <summary>
        /// The file version of the executable, else the DisplayVersion of the uninstall entry.
        /// </summary>
        public override string GetVersion()
        {
            return base.GetVersion() ?? (_version = GetRegistryUninstallPathSuffixes().Select(ReadDisplayVersion).FirstOrDefault(v => !string.IsNullOrEmpty(v)));
        }

        private static string ReadDisplayVersion(string uninstallPathSuffix)
        {
            var subKey = $@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{uninstallPathSuffix}";
            using var key = RegistryViewHelper.Get32BitOr64BitRegistryKey(subKey, RegistryHive.CurrentUser) ??
                            RegistryViewHelper.Get32BitOr64BitRegistryKey(subKey, RegistryHive.LocalMachine);
            return key?.GetValue("DisplayVersion") as string;
        }

        #region profiles

        public override IEnumerable<IProfile> GetProfiles()
        {
            var profiles = new List<IProfile>();
            if (string.IsNullOrEmpty(_profilesPath) || !Directory.Exists(_profilesPath))
            {
                return profiles;
            }

            try
            {
                var content = FileHelper.LoadFileContent(Path.Combine(_profilesPath, _localStateFileName), _log).Content;
                var profileState = string.IsNullOrWhiteSpace(content) ? null : JObject.Parse(content)["profile"];
                // Without last_used the browser starts the profile "Default".
                var lastUsed = profileState?["last_used"]?.ToString() ?? "Default";
                foreach (var entry in (profileState?["info_cache"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    var profile = GetChromiumProfileFromJson(entry.Name, lastUsed, _log);
                    if (File.Exists(Path.Combine(profile.FullPath, _preferenceFileName)))
                    {
                        profiles.Add(profile);
                    }
                }
            }
            catch (Exception e)
            {
                _log?.Error($"Could not read the profiles of {_browserType} from {_localStateFileName}", e);
            }

            return profiles;
        }

        /// <summary>
        /// The profile of an entry of profile.info_cache, whose name is its folder name.
        /// </summary>
        protected virtual IProfile GetChromiumProfileFromJson(string name, string lastUsedProfile, ICytaLin log)
        {
            return new ChromiumProfile(name, Path.Combine(_profilesPath, name), name == lastUsedProfile, _browserType, log);
        }

        /// <summary>
        /// The Preferences files of the profiles that could be read.
        /// </summary>
        public override IEnumerable<ISettingFile> GetAllProfileSettingFiles()
        {
            return GetProfiles()
                .Select(profile => new ChromiumSettingFile(Path.Combine(profile.FullPath, _preferenceFileName), _log))
                .Where(file => file.ContentLoaded)
                .ToList();
        }

        public override IEnumerable<ISettingFile> GetAllSettingFiles() => GetAllProfileSettingFiles();

        /// <summary>
        /// The browser-wide Local State file; null without a user data folder.
        /// </summary>
        public ISettingFile GetLocalStateFile()
        {
            return string.IsNullOrEmpty(_profilesPath) ? null : new ChromiumSettingFile(Path.Combine(_profilesPath, _localStateFileName), _log);
        }

        #endregion

        /// <summary>
        /// Installed means the executable exists, or is a Windows Store path, and there is a
        /// profile.
        /// </summary>
        public override bool IsInstalled()
        {
            try
            {
                if (_executablePath == null || (!File.Exists(_executablePath) && !_executablePath.Contains("WindowsApps")))
                {
                    _log?.Info($"No {_browserType} installation found. Executable {_executablePath ?? ""} does not exist.");
                    return false;
                }

                if (GetProfiles().Any())
                {
                    return true;
                }

                _log?.Info($"No valid {_browserType} installation found. No valid profiles.");
                return false;
            }
            catch (Exception e)
            {
                _log?.Error($"Error while determining {_browserType} installation status.", e);
                return false;
            }
        }

        public override void LaunchBrowser(string args = null)
        {
            if (!File.Exists(_executablePath))
            {
                _log?.Error($"{_browserType} executable not found ({_executablePath})");
                return;
            }

            try
            {
                using var process = Process.Start(new ProcessStartInfo { FileName = _executablePath, Arguments = args, UseShellExecute = false });
            }
            catch (Exception e)
            {
                _log?.Error($"Error while starting {_browserType} process ({_executablePath} {args})", e);
            }
        }

        public override RecommendationService GetRecommendationService() => _recommendationService;

        public override List<IBackupStrategy> GetBackupStrategies() => _backupStrategies;

        public override List<ICleaningStrategy> GetCleaningStrategies() => _cleaningStrategies;

        /// <summary>
        /// The hosts of the cookies the cookie clean-up deletes.
        /// </summary>
        public IEnumerable<string> GetToBeDeletedCookies()
        {
            return _cleaningStrategies?.FirstOrDefault(x => x.CleaningDataType == CleaningDataType.Cookies)?.GetToBeDeletedEntries("host_key");
        }

        public bool IsExtensionInstalled(string extensionId, bool checkForAllProfiles) => _extensionInfoProvider.IsExtensionInstalled(extensionId, checkForAllProfiles);

        public bool IsExtensionActive(string extensionId, bool checkForAllProfiles) => _extensionInfoProvider.IsExtensionActive(extensionId, checkForAllProfiles);
    }
}
