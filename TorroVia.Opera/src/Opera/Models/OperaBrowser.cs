using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TorroVia.Chromium.Helpers;
using TorroVia.Chromium.Interfaces;
using TorroVia.Chromium.Models;
using TorroVia.Chromium.Models.Backup;
using TorroVia.Chromium.Models.Cleaning;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using TorroVia.Opera.Helpers;
using TorroVia.Opera.Models.Backup;
using TorroVia.Opera.Models.Settings;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;

namespace TorroVia.Opera.Models
{
    /// <summary>
    /// Opera support built on the shared Chromium base, with Opera-specific registry keys,
    /// settings, backup files and user-agent helper.
    /// </summary>
    public sealed class OperaBrowser : ChromiumBrowserBase, IAnonymize, IPreferencesSyncable, ICookieStatisticsProvider, IBrowserExtensionInfoProvider
    {
        private const string OperaPathRegKey = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\opera.exe";
        private const string OperaUninstallRegKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\opera";

        private readonly OperaAnonymizeHelper _operaAnonymizeHelper;

        /// <summary>
        /// Checked in this order, so opera.exe wins over launcher.exe when both exist in the
        /// install folder.
        /// </summary>
        private readonly List<string> _executableFileNames = new List<string>
        {
            "opera.exe",
            "launcher.exe"
        };

        public OperaBrowser(ICytaLin log, BrowserStorageService storageService,
            RecommendationService recommendationService, IAppSettings appSettings = null)
            : base(log, storageService, recommendationService, appSettings, BrowserType.Opera, "opera", "Opera Software\\Opera Stable")
        {
            _operaAnonymizeHelper = new OperaAnonymizeHelper(_log);

            // These run after the helper is assigned and replace whatever lists the base class set
            // up.
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        public override string GetDefaultExecutablePath()
        {
            try
            {
                // A null install path makes Path.Combine throw; that is caught here and logged as
                // a warning, and the method returns null.
                var path = GetBrowserInstallPath();
                foreach (var exeFileName in _executableFileNames)
                {
                    var exePath = Path.Combine(path, exeFileName);
                    if (File.Exists(exePath))
                        return exePath;
                }
            }
            catch (Exception ex)
            {
                _log?.Warn("Error while retrieving Opera path", ex);
            }

            return null;
        }

        protected override IProfile GetChromiumProfileFromJson(string name, string lastUsedProfile, ICytaLin log)
        {
            // Marks the profile as default when its name matches the last used profile. A null
            // lastUsedProfile would throw here.
            return new OperaProfile(name, Path.Combine(_profilesPath, name), lastUsedProfile.Equals(name), log);
        }

        public override string GetDefaultProfilesPath()
        {
            // Returns null rather than a path when the user data folder does not exist, so callers
            // must check.
            var path = Path.Combine(EnvironmentHelper.CurrentAppDataPath, _defaultUserDataPathPart);
            if (!Directory.Exists(path))
                return null;

            return path;
        }

        public override string BrowserDownloadUrl => "https://www.opera.com/";

        /// <inheritdoc />
        public override IEnumerable<ISetting> GetAllSettings()
        {
            var settings = new List<ISetting>
            {
                new ChromiumDoNotTrackSetting(this, _log, null),
                new ChromiumAutoFillAddressesSetting(this, _log, null),
                new ChromiumAutoFillPaymentInfoSetting(this, _log, null),
                new ChromiumPaymentInfoCheckSetting(this, _log, null),
                new ChromiumSavePasswordsSetting(this, _log, null),
                new OperaSendCrashReportSetting(this, _log, null),
                new OperaSendUrlSetting(this, _log, null),
                new OperaPrefetchNewsImagesSetting(this, _log, null),
                new OperaDisplayPromotionalNotificationsSetting(this, _log, null),
                new OperaSpellingCheckSetting(this, _log, null)
            };
            // Each setting is refreshed before it is returned, so callers see current file values.
            settings.ForEach(s => s.Refresh());
            return settings;
        }

        protected override string GetBrowserInstallPath()
        {
            // For each key, the current-user hive is tried before the local-machine hive.
            var pathKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(OperaPathRegKey, RegistryHive.CurrentUser)
                ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(OperaPathRegKey, RegistryHive.LocalMachine);
            var uninstallKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(OperaUninstallRegKey, RegistryHive.CurrentUser)
                ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(OperaUninstallRegKey, RegistryHive.LocalMachine);

            // The uninstall InstallLocation is preferred over the App Paths Path value; quotes are
            // stripped from either one.
            if (uninstallKey != null)
            {
                var value = uninstallKey.GetValue("InstallLocation");
                if (value != null)
                {
                    return RemoveInstallPathSuffix(value).Replace("\"", "");
                }
            }
            if (pathKey != null)
            {
                var value = pathKey.GetValue("Path");
                if (value != null)
                {
                    return RemoveInstallPathSuffix(value).Replace("\"", "");
                }
            }

            return null;
        }

        protected override IEnumerable<string> GetRegistryUninstallPathSuffixes()
        {
            return new List<string> { "opera" };
        }

        /// <inheritdoc />
        protected override void InitBackupStrategies()
        {
            _backupStrategies = new List<IBackupStrategy>
            {
                new ChromiumBookmarkBackupStrategy(_log),
                new OperaSettingBackupStrategy(_log),
                new ChromiumCookiesBackupStrategy(_log),
                new ChromiumHistoryBackupStrategy(_log),
                new ChromiumPasswordBackupStrategy(_log)
            };
        }

        /// <inheritdoc />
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
                new ChromiumPasswordCleaningStrategy(this, _log)
            };
        }

        public bool IsPreferencesSyncEnabled()
        {
            var settingsFiles = GetAllProfileSettingFiles();
            
            foreach (var settingsFile in settingsFiles)
            {
                // Sync flags are only trusted in profiles where sync setup has completed.
                if (!settingsFile.ReadBoolSetting("sync.has_setup_completed", false)) 
                    continue;

                // Either the sign-in preferences status or the plain sync.preferences flag counts
                // as sync being on.
                if (settingsFile.ReadBoolSetting("sync.data_type_status_for_sync_to_signin.preferences")
                    || settingsFile.ReadBoolSetting("sync.preferences"))
                    return true;
            }
            return false;
        }

        public bool DisablePreferencesSync()
        {
            var changed = false;

            // Both flags are cleared in every profile file. The result reflects only the last
            // write that was attempted, not all of them.
            foreach (var settingFile in GetAllProfileSettingFiles())
            {
                if (settingFile.ReadBoolSetting("sync.data_type_status_for_sync_to_signin.preferences"))
                {
                    changed = settingFile.WriteBoolSetting("sync.data_type_status_for_sync_to_signin.preferences", false);
                }

                if (settingFile.ReadBoolSetting("sync.preferences"))
                {
                    changed = settingFile.WriteBoolSetting("sync.preferences", false);
                }
            }

            return changed;
        }

        public bool IsUserAgentAnonymized()
        {
            // Both the registry and the shortcuts must be anonymized for this to report true.
            var urlsActive = _operaAnonymizeHelper.IsRegistryAnonymized();
            var registryActive = _operaAnonymizeHelper.AreLinksAnonymized();

            return urlsActive && registryActive;
        }

        public bool IsUserAgentAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
        {
            var urlsActive = _operaAnonymizeHelper.IsRegistryAnonymized();
            var registryActive = _operaAnonymizeHelper.AreLinksAnonymized(linkInfos, eventLog, ref eventId);

            return urlsActive && registryActive;
        }

        public bool SetUserAgentAnonymized(bool enabled)
        {
            // The user-agent value is built from the installed version, so it tracks browser
            // updates.
            var uaParameter = UserAgentHelper.GenerateOperaUserAgentParameter(GetVersion());

            _operaAnonymizeHelper.AnonymizeLinks(enabled, uaParameter);
            _operaAnonymizeHelper.AnonymizeRegistry(enabled, uaParameter);

            // Success means the state read back afterwards matches what was requested, not the
            // result of each write.
            return IsUserAgentAnonymized() == enabled;
        }

        // sets UA for shortcuts and registry (extended version with LinkInfo support)
        public bool SetUserAgentAnonymized(bool enabled, List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId)
        {
            // This overload builds the parameter with the Chromium generator, while the one above
            // uses the Opera generator.
            var uaParameter = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());

            // Shortcuts are only touched when link infos are supplied; the registry is always
            // updated for the given sid.
            if (linkInfos != null && linkInfos.Count > 0)
            {
                _operaAnonymizeHelper.AnonymizeLinks(enabled, uaParameter, linkInfos, eventLog, ref eventId);
            }
            _operaAnonymizeHelper.AnonymizeRegistry(enabled, uaParameter, sid, eventLog, ref eventId);

            return IsUserAgentAnonymized(linkInfos, eventLog, ref eventId) == enabled;
        }
    }
}
