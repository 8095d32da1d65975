using System;
using System.Collections.Generic;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using TorroVia.Gecko.Models;
using TorroVia.Gecko.Models.Backup;
using TorroVia.Gecko.Models.Cleaning;
using TorroVia.Gecko.Models.Settings;

namespace TorroVia.Firefox.Models
{
    /// <summary>
    /// Mozilla Firefox, built from the Gecko settings and strategies as the T-Online browser is.
    /// Profiles live under %APPDATA%\Mozilla\Firefox\Profiles, listed in the profiles.ini above it.
    /// </summary>
    public sealed class FirefoxBrowser : GeckoBrowserBase, IAnonymize
    {
        public FirefoxBrowser(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService,
            IAppSettings appSettings = null) : base(log, storageService, recommendationService, appSettings,
            BrowserType.Firefox, "firefox", @"Mozilla\Firefox\Profiles")
        {
            _version = InitVersion();
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        public override string BrowserDownloadUrl => "https://www.mozilla.org/firefox/new/";

        /// <summary>
        /// The install keys hold CurrentVersion and a version sub key with Main\PathToExe; App
        /// Paths holds the executable as its default value.
        /// </summary>
        protected override List<string> GetRegistryKeys()
        {
            return new List<string>
            {
                @"SOFTWARE\Mozilla\Mozilla Firefox",
                @"SOFTWARE\WOW6432Node\Mozilla\Mozilla Firefox",
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe"
            };
        }

        /// <summary>
        /// CurrentVersion of the first install key that has it, e.g. "128.0.3 (x64 en-US)" gives
        /// "128.0.3"; null lets GetVersion read the executable's file version.
        /// </summary>
        protected override string InitVersion()
        {
            try
            {
                var currentVersion = GetKeys().Where(x => x != null).Select(key => key.GetValue("CurrentVersion") as string).FirstOrDefault(v => !string.IsNullOrEmpty(v));
                return currentVersion?.Split('(')[0].Trim();
            }
            catch (Exception e)
            {
                _log?.Error("Error while reading the Firefox version", e);
                return null;
            }
        }

        public override IEnumerable<ISetting> GetAllSettings()
        {
            var settings = new List<ISetting>();

            var antiPhishingSetting = new GeckoAntiPhishingSetting(this, _log);
            settings.Add(antiPhishingSetting);
            var blockDangerousDownloadsSetting = new GeckoBlockDangerousDownloadsSetting(this, _log, antiPhishingSetting);
            settings.Add(blockDangerousDownloadsSetting);
            settings.Add(new GeckoWarnAboutSoftwareSetting(this, _log, blockDangerousDownloadsSetting));

            var passwordSetting = new GeckoSavePasswordsSetting(this, _log);
            settings.Add(passwordSetting);
            settings.Add(new GeckoAutofillSetting(this, _log, passwordSetting));

            settings.Add(new GeckoDoNotTrackSetting(this, _log));
            settings.Add(new GeckoTrackingProtectionSetting(this, _log));
            settings.Add(new GeckoReferrerHeaderSetting(this, _log));
            settings.Add(new GeckoSendCrashReportSetting(this, _log));
            settings.Add(new GeckoDomCookiesSetting(this, _log));
            settings.Add(new GeckoSessionStoreIntervalSetting(this, _log));
            settings.Add(new GeckoDoNotSellDataSetting(this, _log));
            settings.Add(new GeckoAllowPpaMeasurement(this, _log));

            return settings;
        }

        protected override void InitBackupStrategies()
        {
            _backupStrategies = new List<IBackupStrategy>
            {
                new GeckoBookmarkBackupStrategy(_log),
                new GeckoCookieBackupStrategy(_log),
                new GeckoCertificateBackupStrategy(_log),
                new GeckoExtensionBackupStrategy(_log, _preferenceFileName),
                new GeckoFormdataBackupStrategy(_log),
                new GeckoPasswordBackupStrategy(_log),
                new GeckoSettingBackupStrategy(_log)
            };
        }

        protected override void InitCleaningStrategies()
        {
            _cleaningStrategies = new List<ICleaningStrategy>
            {
                new GeckoCacheCleaningStrategy(this, _log),
                new GeckoCookiesCleaningStrategy(this, _log, _appSettings),
                new GeckoDownloadlistCleaningStrategy(this, _log),
                new GeckoDomCookiesCleaningStrategy(this, _log),
                new GeckoFormDataCleaningStrategy(this, _log),
                new GeckoHistoryCleaningStrategy(this, _log),
                new GeckoOfflineContentCleaningStrategy(this, _log),
                new GeckoPasswordCleaningStrategy(this, _log)
            };
        }
    }
}
