/*
 * Describes the Opera browser on top of the shared Chromium base: where it is installed, where its
 * user data lives, which settings it exposes, and which backup and cleaning strategies apply. The
 * constructor fills the base class's type, process, executable and user-data fields from the
 * getters below, then builds the strategy lists. Install location comes from the registry, while
 * user data comes from a fixed folder under the application data path. It also reads and turns off
 * preference sync across profile settings files, and switches user-agent anonymization through an
 * Opera-specific helper that works on both links and the registry.
 */
using TorroVia.Chromium.Models;
using TorroVia.Chromium.Models.Backup;
using TorroVia.Chromium.Models.Cleaning;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using TorroVia.Opera.Helper;
using TorroVia.Opera.Models.Backup;
using TorroVia.Opera.Models.Settings;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using ZetaLongPaths;

namespace TorroVia.Chrome.Models
{
    public class OperaBrowser : ChromiumBrowserBase, IAnonymize, IPreferencesSyncable
    {
        private readonly OperaAnonymizeHelper _operaAnonymizeHelper;

        public override string BrowserDownloadUrl => "https://www.opera.com/";

        public OperaBrowser(ICytaLin log, RecommendationService recommendationService, IAppSettings appSettings = null) : base(log, recommendationService, appSettings)
        {
            // The helper gets the same logger as the base class and is created before any getter
            // runs, so every later call in this class can use it.
            _operaAnonymizeHelper = new OperaAnonymizeHelper(_log);
            _browserType = GetBrowserType();
            _processName = GetProcessName();
            _executablePath = GetExecutablePath();
            _userDataPathPart = GetUserDataPathPart();
            // Strategies are built only after the path and type fields above have been set.
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        #region Getter

        protected override string GetExecutablePath() => ZlpPathHelper.Combine(GetBrowserInstallPath(), "launcher.exe");

        public override BrowserType GetBrowserType()
        {
            return BrowserType.Opera;
        }

        public override IEnumerable<ISetting> GetAllSettings()
        {
            var settings = new List<ISetting>
            {
                new ChromiumDoNotTrackSetting(this, _log),
                new ChromiumAutoFillAddressesSetting(this, _log),
                new ChromiumAutoFillPaymentInfoSetting(this, _log),
                new ChromiumPaymentInfoCheckSetting(this, _log),
                new ChromiumSavePasswordsSetting(this, _log),
                new OperaSendCrashReportSetting(this, _log),
                new OperaSendUrlSetting(this, _log),
                new OperaPrefetchNewsImagesSetting(this, _log),
                new OperaDisplayPromotionalNotificationsSetting(this, _log),
                new OperaSpellingCheckSetting(this, _log),
            };
            // Refresh is called on every setting before the list is returned.
            settings.ForEach(s => s.Refresh());
            return settings;
        }

        protected override string GetBrowserInstallPath()
        {
            // For each key the current-user hive is tried first and the local-machine hive only
            // when that lookup returns null.
            var execKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\opera.exe", RegistryHive.CurrentUser) ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\opera.exe", RegistryHive.LocalMachine);
            var uninstallKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\opera", RegistryHive.CurrentUser) ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\opera", RegistryHive.LocalMachine);

            // The uninstall entry's InstallLocation wins over the App Paths Path value. Quotes are
            // stripped from whichever is used, and null is returned when neither key or value
            // exists.
            if (uninstallKey != null)
            {
                var uninstallPath = uninstallKey.GetValue("InstallLocation");
                if (uninstallPath != null)
                {
                    return RemoveInstallPathSuffix(uninstallPath).Replace("\"", "");
                }
            }

            if (execKey != null)
            {
                var execPath = execKey.GetValue("Path");
                if (execPath != null)
                {
                    return RemoveInstallPathSuffix(execPath).Replace("\"", "");
                }
            }
            return null;
        }

        protected override string GetProcessName()
        {
            return "opera";
        }

        protected override IEnumerable<string> GetRegistryUninstallPathSuffixes()
        {
            return new List<string>
            {
                "opera",
            };
        }
        #endregion Getter

        #region Init

        protected override void InitBackupStrategies()
        {
            _backupStrategies = new List<IBackupStrategy>
            {
                new ChromiumBookmarkBackupStrategy(_log),
                new OperaSettingBackupStrategy(_log),
                new ChromiumCookiesBackupStrategy(_log),
                new ChromiumHistoryBackupStrategy(_log),
                new ChromiumPasswordBackupStrategy(_log),
            };
        }

        protected override void InitCleaningStrategies()
        {
            _cleaningStrategies = new List<ICleaningStrategy>
            {
                new ChromiumCacheCleaningStrategy(this, _log),
                new ChromiumCookieCleaningStrategy(this, _log, _appSettings),
                new ChromiumDomCookieCleaningStrategy(this, _log),
                new ChromiumDownloadListCleaningStrategy(this, _log),
                new ChromiumFormDataCleaningStrategy(this, _log),
                new ChromiumHistoryCleaningStrategy(this, _log),
                new ChromiumPasswordCleaningStrategy(this, _log),
            };
        }
        #endregion Init

        public override string GetBrowserUserDataPath()
        {
            return GetUserDataPathPart();
        }

        protected override string GetUserDataPathPart()
        {
            // Opera keeps a single fixed data folder, "Opera Stable", under the application data
            // path; null signals that this folder does not exist.
            var path = ZlpPathHelper.Combine(EnvironmentHelper.CurrentAppDataPath, @"Opera Software\Opera Stable");
            if (!ZlpIOHelper.DirectoryExists(path))
            {
                return null;
            }

            return path;
        }

        public override IEnumerable<IProfile> GetProfiles()
        {
            var profiles = new List<IProfile>();
            // The result holds at most one profile, named "Default" and passed true, and is empty
            // when the data folder is missing.
            var userDataPath = GetUserDataPathPart();
            if (userDataPath != null)
            {
                profiles.Add(new OperaProfile("Default", userDataPath, true, _log));
            }
            return profiles;
        }

        public bool IsPreferencesSyncEnabled()
        {
            // Sync counts as on if any profile file has sync.requested set to true and
            // sync.preferences true or absent. For example, a file with sync.requested true and no
            // sync.preferences key makes this return true.
            return GetAllProfileSettingFiles().Any(f => f.ReadBoolSetting("sync.requested", false) && f.ReadBoolSetting("sync.preferences", true));
        }

        public bool DisablePreferencesSync()
        {
            // Writes false to sync.preferences in every profile settings file and returns the
            // helper's boolean result.
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(this, "sync.preferences", false);
        }

        public bool IsUserAgentAnonymized()
        {
            bool anonymizedWinReg = _operaAnonymizeHelper.IsRegistryAnonymized();
            bool areLinksAnonymized = _operaAnonymizeHelper.AreLinksAnonymized();
            // Reports anonymized only when both the registry and the links are anonymized.
            return anonymizedWinReg && areLinksAnonymized;
        }

        public bool SetUserAgentAnonymized(bool enabled)
        {
            // The user-agent parameter is derived from the installed browser version and passed
            // unchanged to both the link and registry steps.
            var uaParameter = UserAgentHelper.GenerateOperaUserAgentParameter(GetVersion());
            _operaAnonymizeHelper.AnonymizeLinks(enabled, uaParameter);
            _operaAnonymizeHelper.AnonymizeRegistry(enabled, uaParameter);

            // Re-reads the combined state and returns true when it equals the requested value. For
            // example, enabled true succeeds only if both the registry and the links now report
            // anonymized.
            return IsUserAgentAnonymized() == enabled;
        }
    }
}
