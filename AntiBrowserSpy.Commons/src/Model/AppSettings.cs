using System;
using System.Collections.Generic;
using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AlbeLix.Models;

namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// Application settings
    /// </summary>
    public class AppSettings : BaseSettings, IAppSettings
    {
        private string _backupPath;

        public string BackupPath
        {
            get
            {
                // The default is derived only when no explicit path was set and SettingsPath is
                // known: "Backups" next to the settings file, so C:\Data\settings.json gives
                // C:\Data\Backups. Once derived it is cached, so a later change of SettingsPath
                // does not move it.
                if (string.IsNullOrEmpty(_backupPath) && !string.IsNullOrWhiteSpace(SettingsPath))
                {
                    try
                    {
                        // FileInfo throws on a malformed path. The empty catch then leaves
                        // _backupPath unset, and the getter returns null or empty instead of
                        // throwing.
                        var file = new FileInfo(SettingsPath);
                        _backupPath = Path.Combine(file.DirectoryName, "Backups");
                    }
                    catch (Exception)
                    {
                    }
                }

                return _backupPath;
            }
            set
            {
                _backupPath = value;
            }
        }

        /// <summary>
        /// Hide the assistant dialog on startup
        /// </summary>
        public bool HideSettingsAssistant { get; set; }

        /// <summary>
        /// We will disable the sync for most browsers, to prevent enabling of CSS, which is needed for the spoofing
        /// </summary>
        public bool HidePreferenceSyncronisationWarning { get; set; } = false;

        public bool GuardBrowserCheckEnabled { get; set; }

        public bool GuardBrowserCheckOptimizeAutomatically { get; set; }

        public bool GuardBrowserCheckShowOptimizedNotification { get; set; }

        public string ProtectedCookieDomains { get; set; } = "obrotia.de";

        public bool ShowStartNotification { get; set; } = true;

        public bool ShowCloseToTrayNotification { get; set; } = true;

        public bool AutoStartEnabled { get; set; } = false;

        public bool GuardStealthBrowserEnabled { get; set; } = false;

        public bool GuardStealthBrowserShowAnonymizedNotification { get; set; } = false;
       
        /// <summary>
        /// Flag to define if we should show a notification before we fingerprint the user when he starts a browser
        /// </summary>
        public bool GuardStealthBrowserShowActiveBrowserNotification { get; set; } = true;

        /// <summary>
        /// Date of the last user-agent / screen change
        /// </summary>
        public Dictionary<BrowserType, DateTime> ScoreReminderDates { get; set; } = new();

        /// <summary>
        /// Date of the last reminder Notification shown
        /// </summary>
        public Dictionary<BrowserType, DateTime> ReminderNotificationShown { get; set; } = new();

        /// <summary>
        /// Date of the last trial screen shown
        /// </summary>
        public DateTime LastTrialScreenShownDate { get; set; }


        public AppSettings(string path) : base(path)
        {
        }

        public AppSettings()
        {
        }

        /// <summary>
        /// Hides the base Load so callers get an AppSettings back without naming the type argument.
        /// </summary>
        public static new AppSettings Load(string filePath)
        {
            return Load<AppSettings>(filePath);
        }
    }
}
