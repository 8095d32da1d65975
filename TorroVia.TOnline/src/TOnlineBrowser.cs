/*
 * Describes the TOnline browser as a Gecko-based browser. Construction reads the installed version
 * from registry subkeys, then fills the backup and cleaning strategy lists, all of them Gecko
 * strategies. GetAllSettings builds a new settings list on each call. It creates each parent
 * setting before the children that take it, so the settings hierarchy is wired purely through
 * constructor arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Service;
using TorroVia.Gecko.Models;
using TorroVia.Gecko.Models.Backup;
using TorroVia.Gecko.Models.Cleaning;
using TorroVia.Gecko.Models.Settings;
using TorroVia.TOnline.Models.Settings;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;

namespace TorroVia.TOnline.Models
{
    public sealed class TOnlineBrowser : GeckoBrowserBase, IAnonymize
    {
        /// <summary>
        /// The base receives the browser type, the name Browser7 and the relative profile folder;
        /// appSettings defaults to null and reaches the cookie cleaning strategy unchanged.
        /// </summary>
        public TOnlineBrowser(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService,
            IAppSettings appSettings = null) : base(log, storageService, recommendationService, appSettings,
            BrowserType.TOnline, "Browser7", @"t-online.de\Browser7\Profiles")
        {
            _version = InitVersion();
            InitBackupStrategies();
            InitCleaningStrategies();
        }

        /// <summary>
        /// Covers native and WOW6432Node views and spelling variants of the vendor key, plus the
        /// App Paths entry for Browser7.exe.
        /// </summary>
        protected override List<string> GetRegistryKeys()
        {
            return new List<string>
            {
                @"Software\t-online.de\t-online.de Browser 7",
                @"Software\WOW6432Node\t-online.de\t-online.de Browser 7",
                @"Software\WOW6432Node\t-online.de\t-online Browser 7",
                @"Software\t-online.de\Browser7",
                @"Software\t-online.de\Browser 7",
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Browser7.exe"
            };
        }

        public override string BrowserDownloadUrl =>
            "https://www.t-online.de/digital/aktuelles/id_100055596/der-t-online-browser-jetzt-kostenlos-herunterladen.html";

        /// <summary>
        /// Antiphishing, passwords, tracking protection and telemetry are kept in locals because
        /// later settings take them as parents, so they must be created first.
        /// </summary>
        public override IEnumerable<ISetting> GetAllSettings()
        {
            var settings = new List<ISetting>();

            var antiPhishingSetting = new GeckoAntiPhishingSetting(this, _log);
            settings.Add(antiPhishingSetting);
            var blockDangerousDownloadsSetting =
                new GeckoBlockDangerousDownloadsSetting(this, _log, antiPhishingSetting);
            settings.Add(blockDangerousDownloadsSetting);
            settings.Add(new GeckoWarnAboutSoftwareSetting(this, _log, blockDangerousDownloadsSetting));

            var passwordSetting = new GeckoSavePasswordsSetting(this, _log);
            settings.Add(passwordSetting);
            settings.Add(new GeckoAutofillSetting(this, _log, passwordSetting));

            settings.Add(new GeckoDoNotTrackSetting(this,_log));
            var trackingProtectionSetting = new GeckoTrackingProtectionSetting(this,_log);
            settings.Add(trackingProtectionSetting);
            settings.Add(new GeckoReferrerHeaderSetting(this,_log));
            settings.Add(new GeckoSendCrashReportSetting(this,_log));

            settings.Add(new GeckoDomCookiesSetting(this, _log));

            settings.Add(new GeckoSessionStoreIntervalSetting(this, _log));

            settings.Add(new TOnlineTrackingProtectionCookiesSetting(this, _log,
                trackingProtectionSetting));
            settings.Add(new TOnlineTrackingProtectionCryptominingSetting(this, _log,
                trackingProtectionSetting));
            settings.Add(new TOnlineTrackingProtectionFingerprintSetting(this, _log,
                trackingProtectionSetting));
            settings.Add(new TOnlineTrackingProtectionTrackingContentSetting(this, _log,
                trackingProtectionSetting));
            settings.Add(new GeckoDoNotSellDataSetting(this, _log));

            // A null parent makes telemetry top level, while the PPA measurement setting is nested
            // beneath it.
            var telemetrySetting = new TOnlineSendTelemetryDataSetting(this,_log, null);
            settings.Add(telemetrySetting);
            settings.Add(new GeckoAllowPpaMeasurement(this,_log,telemetrySetting));

            return settings;
        }


        protected override void InitBackupStrategies()
        {
            // Only the extension strategy takes an extra argument, the prefs.js file name.
            _backupStrategies = new List<IBackupStrategy>
            {
                new GeckoBookmarkBackupStrategy(_log),
                new GeckoCookieBackupStrategy(_log),
                new GeckoCertificateBackupStrategy(_log),
                new GeckoExtensionBackupStrategy(_log, "prefs.js"),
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
                new GeckoCookiesCleaningStrategy(this,_log,_appSettings),
                new GeckoDownloadlistCleaningStrategy(this, _log),
                new GeckoDomCookiesCleaningStrategy(this, _log),
                new GeckoFormDataCleaningStrategy(this, _log),
                new GeckoHistoryCleaningStrategy(this, _log),
                new GeckoOfflineContentCleaningStrategy(this, _log),
                new GeckoPasswordCleaningStrategy(this, _log)
            };
        }

        /// <summary>
        /// Scans every non-null key from GetKeys. Within a key, the subkey whose first two
        /// characters parse to the largest integer wins. Ties go to the earlier subkey because the
        /// comparison is strict. Since version is reassigned per key, the last key with a usable
        /// subkey decides the result.
        /// </summary>
        protected override string InitVersion()
        {
            string version = null;
            try
            {
                foreach (var key in GetKeys().Where(x => x != null))
                {
                    var subKeyNames = key.GetSubKeyNames();
                    var latestVersion = "";
                    // Starting at zero means a prefix of 00 or a negative one is never selected.
                    var highestPrefix = 0;
                    foreach (var subKeyName in subKeyNames)
                    {
                        if (!string.IsNullOrEmpty(subKeyName))
                        {
                            try
                            {
                                // Names under two characters or not starting with a number throw
                                // here and are skipped by the empty catch.
                                var prefix = int.Parse(subKeyName.Substring(0, 2));
                                if (prefix > highestPrefix)
                                {
                                    highestPrefix = prefix;
                                    latestVersion = subKeyName;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(latestVersion))
                    {
                        // Keeps six characters and drops any opening parenthesis, e.g. '52.0 (x86
                        // de)' is cut to '52.0 (' and becomes '52.0 '.
                        version = latestVersion.Substring(0, 6);
                        version = version.Replace("(", "");
                    }
                }

                return version;
            }
            catch (Exception e)
            {
                // Failures outside the per-subkey parse are logged, and whatever version was set
                // before the failure is returned, possibly null.
                _log?.Error("ERROR: While identifing browser by key.", e);
            }

            return version;
        }
    }
}
