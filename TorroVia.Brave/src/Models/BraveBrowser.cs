/*
 * Models Brave on top of the shared Chromium browser base. The constructor hands the base the
 * browser type, the name "brave" and the user-data subfolder, then creates the anonymize helper
 * and fills the backup and cleaning strategy lists. GetAllSettings builds and refreshes a new
 * setting set on each call. The install path comes from the registry. User-agent anonymization is
 * delegated to the helper and verified by re-checking afterwards. Preferences sync is read and
 * switched off across every profile setting file.
 */
using TorroVia.Brave.Models.Settings;
using TorroVia.Chromium.Interfaces;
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
using TorroVia.Brave.Helpers;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TorroVia.Brave.Models
{
    /// <summary>
    /// This class represents the Brave browser.
    /// It extends the <see cref="ChromiumBrowserBase"/> abstract class and implements the <see cref="IBrowser"/> interface.
    /// </summary>
    public sealed class BraveBrowser : ChromiumBrowserBase, IAnonymize, IPreferencesSyncable
    {
        /// <summary>
        /// One helper per browser instance, shared by both anonymization overloads and both check
        /// overloads.
        /// </summary>
        private readonly BraveAnonymizeHelper _braveAnonymizeHelper;

        /// <summary>
        /// Creates a new instance of the Brave browser
        /// </summary>
        /// <param name="log"></param>
        /// <param name="storageService"></param>
        /// <param name="recommendationService"></param>
        /// <param name="appSettings"></param>
        public BraveBrowser(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings appSettings = null) : base(log, storageService, recommendationService, appSettings, BrowserType.Brave, "brave", "BraveSoftware\\Brave-Browser\\User Data")
        {
            _braveAnonymizeHelper = new BraveAnonymizeHelper(log);
            // These calls run after the base constructor, so _log and _appSettings already hold
            // whatever the base assigned when the cleaning strategies capture them.
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        /// <inheritdoc />
        public override string GetDefaultProfilesPath()
        {
            // Combines the logged-in user's local app data folder with the user-data part, and
            // returns null instead of a path that does not exist on disk.
            var defaultPath = Path.Combine(EnvironmentHelper.LoggedInLocalAppDataPath, _defaultUserDataPathPart);
            return Directory.Exists(defaultPath) ? defaultPath : null;
        }

        /// <inheritdoc cref="IBrowser.BrowserDownloadUrl" />
        public override string BrowserDownloadUrl => "https://brave.com/download/";

        /// <inheritdoc />
        public override IEnumerable<ISetting> GetAllSettings()
        {
            // Every call creates new setting objects; the Brave settings get a null parent, so
            // they stand at the top level. The fixed list holds 16 entries.
            List<ISetting> settings = new List<ISetting>
            {
                new BraveAntiPhishingSetting(this, _log, null),
                new BraveSendCrashReportSetting(this, _log, null),
                new BraveP3aSetting(this, _log, null),
                new BraveDailyUsagePingSetting(this, _log, null),
                new BraveWebDiscoverySetting(this, _log, null),
                new BraveSendUrlSetting(this, _log, null),
                new BraveLeoAutocompleteSetting(this, _log, null),
                new BraveGooglePushMessagingSetting(this, _log, null),
                new BraveAutoRedirectAmpSetting(this, _log, null),
                new BraveAutoRedirectTrackingUrlsSetting(this, _log, null),
                new BraveReduceLanguageFingerprintingSetting(this, _log, null),
                new BraveWebRtcIpHandlingSetting(this, _log, null),
                new ChromiumDoNotTrackSetting(this, _log),
                new ChromiumAutoFillAddressesSetting(this, _log),
                new ChromiumAutoFillPaymentInfoSetting(this, _log),
                new ChromiumPaymentInfoCheckSetting(this, _log)
            };

            // The Recall setting is added only when the Windows build read from the registry is
            // 22000 or higher, giving 17 entries; a failed read leaves it out.
            if (BraveOsHelper.IsRecallSettingSupported())
            {
                settings.Add(new BraveBlockRecallSetting(this, _log, null));
            }

            // Refresh runs on every entry, including the conditional one, before the list is
            // handed out.
            settings.ForEach(s => s.Refresh());

            return settings;
        }

        /// <inheritdoc />
        protected override string GetBrowserInstallPath()
        {
            // Both lookups try the current user first and fall back to the local machine.
            var appPathKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\brave.exe",
                RegistryHive.CurrentUser) ?? RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\brave.exe",
                RegistryHive.LocalMachine);

            var uninstallKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(
                    @"Software\Microsoft\Windows\CurrentVersion\Uninstall\BraveSoftware Brave-Browser",
                    RegistryHive.CurrentUser) ??
                RegistryViewHelper.Get32BitOr64BitRegistryKey(
                    @"Software\Microsoft\Windows\CurrentVersion\Uninstall\BraveSoftware Brave-Browser",
                    RegistryHive.LocalMachine);

            // InstallLocation from the uninstall key wins over the App Paths "Path" value; both go
            // through RemoveInstallPathSuffix, and null means neither value exists.
            if (uninstallKey != null)
            {
                var installLocation = uninstallKey.GetValue("InstallLocation");
                if (installLocation != null)
                    return RemoveInstallPathSuffix(installLocation);
            }

            if (appPathKey != null)
            {
                var path = appPathKey.GetValue("Path");
                if (path != null)
                    return RemoveInstallPathSuffix(path);
            }

            return null;
        }

        /// <inheritdoc />
        protected override IEnumerable<string> GetRegistryUninstallPathSuffixes()
        {
            // The single suffix equals the uninstall key name that GetBrowserInstallPath looks up.
            return new List<string> { @"BraveSoftware Brave-Browser" };
        }

        /// <inheritdoc/>
        protected sealed override void InitBackupStrategies()
        {
            // Assigning replaces any earlier list wholesale rather than appending to it.
            _backupStrategies = new List<IBackupStrategy>
            {
                new ChromiumBookmarkBackupStrategy(_log),
                new ChromiumSettingBackupStrategy(_log),
                new ChromiumCookiesBackupStrategy(_log),
                new ChromiumHistoryBackupStrategy(_log),
                new ChromiumPasswordBackupStrategy(_log)
            };
        }

        /// <inheritdoc />
        protected sealed override void InitCleaningStrategies()
        {
            _cleaningStrategies =
            [
                new ChromiumCacheCleaningStrategy(this, _log),
                new ChromiumCookieCleaningStrategy(this, _log, _appSettings),
                new ChromiumDomCookieCleaningStrategy(this, _log),
                new ChromiumDownloadListCleaningStrategy(this, _log),
                new ChromiumFormDataCleaningStrategy(this, _log),
                new ChromiumHistoryCleaningStrategy(this, _log),
                new ChromiumPasswordCleaningStrategy(this, _log),
                new ChromiumSiteDataCleaningStrategy(this, _log)
            ];
        }

        /// <inheritdoc />
        public bool IsUserAgentAnonymized()
        {
            // Both checks always run because each result is stored first; the browser counts as
            // anonymized only when the registry and the links both are.
            var registryResult = _braveAnonymizeHelper.IsRegistryAnonymized();
            var linkResult = _braveAnonymizeHelper.AreLinksAnonymized();
            return registryResult && linkResult;
        }

        /// <summary>
        /// eventId is passed by ref, so the helper can advance the event counter, and the caller
        /// sees the new value.
        /// </summary>
        public bool IsUserAgentAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
        {
            var registryResult = _braveAnonymizeHelper.IsRegistryAnonymized();
            var linkResult = _braveAnonymizeHelper.AreLinksAnonymized(linkInfos, eventLog, ref eventId);
            return registryResult && linkResult;
        }

        /// <inheritdoc />
        public bool SetUserAgentAnonymized(bool enabled)
        {
            // One user-agent parameter, built from the installed version, is applied to the links
            // first and then to the registry.
            var anonymizedUserAgent = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());

            _braveAnonymizeHelper.AnonymizeLinks(enabled, anonymizedUserAgent);
            _braveAnonymizeHelper.AnonymizeRegistry(enabled, anonymizedUserAgent);

            // Success means the state re-read after writing matches the requested enabled flag.
            return IsUserAgentAnonymized() == enabled;
        }

        public bool SetUserAgentAnonymized(bool enabled, List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId)
        {
            var anonymizedUserAgent = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());

            // Links are touched only for a non-empty list, while the registry step always runs and
            // receives the sid.
            if (linkInfos != null && linkInfos.Count > 0)
            {
                _braveAnonymizeHelper.AnonymizeLinks(enabled, anonymizedUserAgent, linkInfos, eventLog, ref eventId);
            }

            _braveAnonymizeHelper.AnonymizeRegistry(enabled, anonymizedUserAgent, sid, eventLog, ref eventId);

            // The verification re-reads using the same linkInfos and keeps advancing eventId.
            return IsUserAgentAnonymized(linkInfos, eventLog, ref eventId) == enabled;
        }

        /// <inheritdoc />
        public bool IsPreferencesSyncEnabled()
        {
            // Returns true at the first profile file that has preferences sync on in either
            // location; with no files it returns false.
            foreach (var settingFile in GetAllProfileSettingFiles())
            {
                var userSelectedSyncTypes = settingFile.ReadValuesFromArray("dual_layer_user_pref_store.user_selected_sync_types");
                if (userSelectedSyncTypes.Contains("preferences"))
                    return true;

                // The [*] path checks the per-account "sync.preferences" flag.
                if (settingFile.ReadBoolSetting("sync.selected_types_per_account[*].\"sync.preferences\""))
                    return true;
            }

            return false;
        }

        /// <inheritdoc />
        public bool DisablePreferencesSync()
        {
            // Writing "call || result" keeps every write running even after one has succeeded;
            // "result || call" would skip them. The method returns true if any write succeeded.
            var result = false;
            foreach (var settingFile in GetAllProfileSettingFiles())
            {
                var userSelectedSyncTypes = settingFile.ReadValuesFromArray("dual_layer_user_pref_store.user_selected_sync_types");
                if (userSelectedSyncTypes.Contains("preferences"))
                    result = settingFile.RemoveValueFromArray("dual_layer_user_pref_store.user_selected_sync_types", "preferences") || result;

                // There is no early return, so sync is turned off in every profile file, not only
                // in the first match.
                if (settingFile.ReadBoolSetting("sync.selected_types_per_account[*].\"sync.preferences\""))
                    result = settingFile.WriteBoolSetting("sync.selected_types_per_account[*].\"sync.preferences\"", false) || result;
            }

            return result;
        }
    }
}
