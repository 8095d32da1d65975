using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// Base of every browser. The executable and profiles paths are the ones stored in the
    /// BrowserStorageService, else the browser's defaults; they are set in this constructor, before
    /// the derived constructor runs. Process, version and default-browser checks live here.
    /// </summary>
    public abstract class BrowserBase : IBrowser
    {
        protected readonly ICytaLin _log;
        protected readonly BrowserType _browserType;
        protected readonly BrowserStorageService _storageService;
        protected readonly RecommendationService _recommendationService;
        protected readonly IAppSettings _appSettings;
        protected readonly string _defaultProcessName;
        protected readonly string _defaultUserDataPathPart;
        protected string _executablePath;
        protected string _profilesPath;
        protected string _version;

        protected BrowserBase(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings appSettings,
            BrowserType browserType, string defaultProcessName, string defaultUserDataPathPart)
        {
            _log = log;
            _storageService = storageService;
            _recommendationService = recommendationService;
            _appSettings = appSettings;
            _browserType = browserType;
            _defaultProcessName = defaultProcessName;
            _defaultUserDataPathPart = defaultUserDataPathPart;

            UpdateProfilesPath(storageService?.GetProfilesPath(browserType));
            UpdateExecutablePath(storageService?.GetExecutablePath(browserType));
        }

        public BrowserType BrowserType => _browserType;
        public string ExecutablePath => _executablePath;
        public string ProfilesPath => _profilesPath;
        public ICookieInformationProvider CookieProvider { get; protected set; }

        public abstract string BrowserDownloadUrl { get; }

        public virtual BrowserType GetBrowserType() => _browserType;

        /// <summary>
        /// An empty path falls back to the default one.
        /// </summary>
        public void UpdateExecutablePath(string executablePath)
        {
            _executablePath = string.IsNullOrEmpty(executablePath) ? GetDefaultExecutablePath() : executablePath;
        }

        public void UpdateProfilesPath(string profilesPath)
        {
            _profilesPath = string.IsNullOrEmpty(profilesPath) ? GetDefaultProfilesPath() : profilesPath;
        }

        public virtual string GetVersion()
        {
            if (_version == null && File.Exists(_executablePath))
            {
                _version = FileVersionInfo.GetVersionInfo(_executablePath).ProductVersion;
            }

            return _version;
        }

        #region process

        public bool IsActive()
        {
            var processes = Process.GetProcessesByName(_defaultProcessName);
            foreach (var process in processes)
            {
                process.Dispose();
            }

            return processes.Length > 0;
        }

        /// <summary>
        /// Asks each process of the browser to close its window, and ends those that are still
        /// running five seconds later.
        /// </summary>
        public void CloseBrowser()
        {
            foreach (var process in Process.GetProcessesByName(_defaultProcessName))
            {
                try
                {
                    if (!process.CloseMainWindow() || !process.WaitForExit(5000))
                    {
                        process.Kill();
                    }
                }
                catch (Exception e)
                {
                    _log?.Error($"Could not close {_browserType} process {process.Id}", e);
                }
                finally
                {
                    process.Dispose();
                }
            }
        }

        #endregion

        /// <summary>
        /// The browser is the default one when the open command of the user's http handler runs
        /// its executable.
        /// </summary>
        public bool IsDefaultBrowser()
        {
            try
            {
                using var userChoice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice");
                var progId = userChoice?.GetValue("ProgId") as string;
                if (string.IsNullOrEmpty(progId) || string.IsNullOrEmpty(_executablePath))
                {
                    return false;
                }

                using var command = Registry.ClassesRoot.OpenSubKey($@"{progId}\shell\open\command");
                var commandLine = command?.GetValue(null) as string;
                return commandLine != null && commandLine.Contains(_executablePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                _log?.Error($"Could not determine whether {_browserType} is the default browser", e);
                return false;
            }
        }

        public abstract string GetDefaultExecutablePath();
        public abstract string GetDefaultProfilesPath();
        public abstract IEnumerable<IProfile> GetProfiles();
        public abstract IEnumerable<ISettingFile> GetAllProfileSettingFiles();
        public abstract IEnumerable<ISettingFile> GetAllSettingFiles();
        public abstract IEnumerable<ISetting> GetAllSettings();
        public abstract bool IsInstalled();
        public abstract void LaunchBrowser(string args = null);
        public abstract RecommendationService GetRecommendationService();
        public abstract List<IBackupStrategy> GetBackupStrategies();
        public abstract List<ICleaningStrategy> GetCleaningStrategies();
    }
}
