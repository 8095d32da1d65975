/*
 * Chrome's concrete browser model, built on the Chromium base with Chrome's type, process name and
 * user-data folder under local app data. The constructor also creates the anonymize helper and
 * fills the backup and cleaning strategy lists. The installation folder is found from the
 * uninstall and App Paths registry entries. User-agent anonymization writes a version-based
 * parameter into links and the registry through the helper, then reports success by checking again
 * whether the resulting state matches the request. Preferences sync is detected and turned off by
 * checking every profile's settings file under two different preference layouts.
 */
using TorroVia.Chrome.Helpers;
using TorroVia.Chrome.Models.Settings;
using TorroVia.Chromium.Models;
using TorroVia.Chromium.Models.Backup;
using TorroVia.Chromium.Models.Cleaning;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Service;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TorroVia.Chrome.Models
{
    public sealed class ChromeBrowser : ChromiumBrowserBase, IAnonymize, IPreferencesSyncable, ICookieStatisticsProvider
    {
        /// <summary>
        /// Created in the constructor body, so it is still null while the base constructor runs.
        /// </summary>
        private readonly ChromeAnonymizeHelper _chromeAnonymizeHelper;
        /// <summary>
        /// The Init calls come after base construction, so the _log and _appSettings fields they
        /// read are already set. appSettings may be null, and that null is passed on to the cookie
        /// cleaning strategy.
        /// </summary>
        public ChromeBrowser(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings appSettings = null) : base(log,
            storageService, recommendationService, appSettings, BrowserType.Chrome, "chrome",
            @"Google\Chrome\User Data\")
        {
            _chromeAnonymizeHelper = new ChromeAnonymizeHelper(log);
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        public override string GetDefaultProfilesPath()
        {
            // Combines the logged-in user's local app data folder with "Google\Chrome\User Data\".
            // It returns null instead of a path that does not exist, so callers must handle null.
            var tmpPath = Path.Combine(EnvironmentHelper.LoggedInLocalAppDataPath, _defaultUserDataPathPart);
            return Directory.Exists(tmpPath) ? tmpPath : null;
        }

        public override string BrowserDownloadUrl => "https://www.google.com/chrome/";

        public override IEnumerable<ISetting> GetAllSettings()
        {
            // Built first because it is also passed as the parent of the browsing-data setting.
            // Every other setting gets a null parent.
            var phishingSetting = new ChromeAntiPishingSetting(this, _log, null);
            var settings = new List<ISetting>
            {
                phishingSetting,
                new ChromeSendBrowsingDataToGoogleSetting(this, _log, phishingSetting),
                new ChromeSendCrashReportSetting(this, _log, null),
                new ChromeSendUrlSetting(this, _log, null),
                new ChromeSubmitWrongUrlsSetting(this, _log, null),
                new ChromiumAutoFillPaymentInfoSetting(this, _log, null),
                new ChromiumAutoFillAddressesSetting(this, _log, null),
                new ChromiumDoNotTrackSetting(this, _log, null),
                new ChromiumSavePasswordsSetting(this, _log, null),
                new ChromeSpellingCheckSetting(this, _log, null),
                new ChromiumPaymentInfoCheckSetting(this, _log, null),
                new ChromeAdTopicsSetting(this, _log, null),
                new ChromeAdMeasurementSetting(this, _log, null),
                new ChromeSiteSuggestedAds(this, _log, null)
            };
            // Refresh is called on every setting before the list is returned, so callers receive
            // instances that have already been refreshed.
            settings.ForEach(s => s.Refresh());
            return settings;
        }

        protected override string GetBrowserInstallPath()
        {
            // For both keys the per-user hive is tried first, and the machine hive only when no
            // per-user key is found.
            var pathKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(
                @"Software\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe", RegistryHive.CurrentUser) ??
                          RegistryViewHelper.Get32BitOr64BitRegistryKey(
                              @"Software\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe",
                              RegistryHive.LocalMachine);

            var uninstallKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome", RegistryHive.CurrentUser) ??
                               RegistryViewHelper.Get32BitOr64BitRegistryKey(
                                   @"Software\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome",
                                   RegistryHive.LocalMachine);

            // The uninstall key's InstallLocation wins. If that key exists but has no such value,
            // the App Paths key's Path value is used instead.
            if (uninstallKey != null)
            {
                var value = uninstallKey.GetValue(@"InstallLocation");
                if (value != null)
                {
                    return RemoveInstallPathSuffix(value);
                }
            }

            if (pathKey != null)
            {
                var value = pathKey.GetValue(@"Path");
                return value != null ? RemoveInstallPathSuffix(value) : null;
            }

            // Reached only when neither key could be opened.
            return null;
        }

        /// <summary>
        /// A single suffix, matching the folder name in the uninstall key path.
        /// </summary>
        protected override IEnumerable<string> GetRegistryUninstallPathSuffixes()
        {
            return new List<string> { @"Google Chrome" };
        }

        protected override void InitBackupStrategies()
        {
            // Five strategies, each given only the logger.
            _backupStrategies = new List<IBackupStrategy>
            {
                new ChromiumBookmarkBackupStrategy(_log),
                new ChromiumSettingBackupStrategy(_log),
                new ChromiumCookiesBackupStrategy(_log),
                new ChromiumHistoryBackupStrategy(_log),
                new ChromiumPasswordBackupStrategy(_log)
            };
        }

        protected override void InitCleaningStrategies()
        {
            // Eight strategies; all receive this browser. Only the cookie strategy also receives
            // the app settings, which may be null.
            _cleaningStrategies = new List<ICleaningStrategy>
            {
                new ChromiumCacheCleaningStrategy(this, _log),
                new ChromiumCookieCleaningStrategy(this, _log, _appSettings),
                new ChromiumDomCookieCleaningStrategy(this, _log),
                new ChromiumDownloadListCleaningStrategy(this, _log),
                new ChromiumFormDataCleaningStrategy(this, _log),
                new ChromiumHistoryCleaningStrategy(this, _log),
                new ChromiumPasswordCleaningStrategy(this, _log),
                new ChromiumSiteDataCleaningStrategy(this, _log)
            };
        }

        public bool IsUserAgentAnonymized()
        {
            // Both checks run before they are combined, so the link check is never skipped. The
            // result is true only when the registry and the links are both anonymized.
            var isRegAnonymized = _chromeAnonymizeHelper.IsRegistryAnonymized();
            var areLinksAnonymized = _chromeAnonymizeHelper.AreLinksAnonymized();
            return isRegAnonymized && areLinksAnonymized;
        }

        public bool IsUserAgentAnonymized(List<LinkInfo> linkInfos,
            EventLog eventLog, ref int eventId)
        {
            var isRegAnonymized = _chromeAnonymizeHelper.IsRegistryAnonymized();
            // Same as the overload above, but limited to the given links. eventId is passed by ref
            // so the helper can update the caller's counter.
            var areLinksAnonymized = _chromeAnonymizeHelper.AreLinksAnonymized(linkInfos, eventLog, ref eventId);
            return isRegAnonymized && areLinksAnonymized;
        }

        public bool SetUserAgentAnonymized(bool enabled)
        {
            // The parameter is derived from the installed version returned by GetVersion.
            var uaParameter = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());
            _chromeAnonymizeHelper.AnonymizeLinks(enabled, uaParameter);
            _chromeAnonymizeHelper.AnonymizeRegistry(enabled, uaParameter);
            // When enabling, true means both the registry and the links now report anonymized.
            // When disabling, a single part reporting not anonymized is enough for true.
            return IsUserAgentAnonymized() == enabled;
        }

        public bool SetUserAgentAnonymized(bool enabled,
            List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId)
        {
            var uaParameter = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());
            // Links are only rewritten when some are given. The registry is always updated for the
            // given sid.
            if (linkInfos != null && linkInfos.Count > 0)
            {
                _chromeAnonymizeHelper.AnonymizeLinks(enabled, uaParameter, linkInfos, eventLog, ref eventId);
            }

            _chromeAnonymizeHelper.AnonymizeRegistry(enabled, uaParameter, sid, eventLog, ref eventId);
            // Verification uses the same linkInfos, which may be null or empty, and the same event
            // counter.
            return IsUserAgentAnonymized(linkInfos, eventLog, ref eventId) == enabled;
        }

        /// <summary>
        /// Checks if preferences are synchronized.
        /// </summary>
        /// <returns>True if preferences are synchronized, otherwise false.</returns>
        public bool IsPreferencesSyncEnabled()
        {
            // Returns at the first profile that has preferences sync turned on in either format.
            // With no profile files the result is false.
            foreach (var profile in GetAllProfileSettingFiles())
            {
                // Newer format: an array of sync type names that counts as enabled when it
                // contains "preferences".
                var dualLayerUserPrefStoreSetting = profile.ReadValuesFromArray(
                    @"dual_layer_user_pref_store.user_selected_sync_types");
                if (dualLayerUserPrefStoreSetting.Contains("preferences"))
                {
                    return true;
                }

                // Older format: a flag under the selected_types_per_account entries, reached
                // through a [*] path. A missing value reads as false.
                var preferencesSetting =
                    profile.ReadBoolSetting(
                        @"sync.selected_types_per_account[*].""sync.preferences""", false);
                if (preferencesSetting)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Disables preferences synchronization.
        /// </summary>
        public bool DisablePreferencesSync()
        {
            // Combined with |= so that every profile is processed even after one reports a change.
            // The result is true if any removal or write returned true.
            var isAnySettingChanged = false;
            foreach (var profileSettingFile in GetAllProfileSettingFiles())
            {
                var isDualLayerSettingsActive = profileSettingFile.ReadValuesFromArray(
                    @"dual_layer_user_pref_store.user_selected_sync_types").Contains("preferences");
                if (isDualLayerSettingsActive)
                {
                    // Removes only the "preferences" entry and leaves the other sync types in the
                    // array.
                    isAnySettingChanged |= profileSettingFile.RemoveValueFromArray(
                        @"dual_layer_user_pref_store.user_selected_sync_types", "preferences");
                }

                var isPreferenceSettingActive = profileSettingFile.ReadBoolSetting(
                    @"sync.selected_types_per_account[*].""sync.preferences""", false);
                if (isPreferenceSettingActive)
                {
                    // Written only when the flag currently reads true, to avoid writing files that
                    // need no change.
                    isAnySettingChanged |= profileSettingFile.WriteBoolSetting(
                        @"sync.selected_types_per_account[*].""sync.preferences""", false);
                }
            }

            return isAnySettingChanged;
        }
    }
}
