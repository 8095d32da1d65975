/*
 * Computes a privacy score for every known browser, plus an overall score across installed ones,
 * and recalculates them as settings, cleaning, backup, extension and install events arrive. Each
 * score adds four parts, settings and cleaning up to 40 each and the StealthFox extension and
 * backup up to 10 each, truncated to an integer. A browser that is not installed scores -1. After
 * each recalculation a background task records a reminder date for every score that dropped below
 * 70, removes it once the score recovers, saves the settings, and asks GuardService to show
 * reminders when a new date appeared.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AntiBrowserSpy.Helper;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel;
using AntiBrowserSpy.ViewModel.ViewModels;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.Service
{
    public class ScoreService : IDisposable, IHandle<RecommendationChangedEvent>, IHandle<RefreshExtensionStatusEvent>,
        IHandle<SettingCountChangedEvent>, IHandle<CleaningCountChangedEvent>, IHandle<CleaningValueChangedEvent>,
        IHandle<BackupChangedEvent>, IHandle<IsInstalledChangedEvent>
    {
        #region Statics
        /// <summary>
        /// Scores from 0 to 69 count as low and get a reminder date; 70 and above, or -1 for not
        /// installed, clear it.
        /// </summary>
        private static readonly int _scoreThreshold = 70;
        #endregion

        #region Fields

        private readonly IAbLog _log;
        private readonly IEventAggregator _eventAggregator;
        private readonly IBrowserManagementService _browserManagementService;
        private readonly ExtensionGalleryViewModel _extensionGalleryViewModel;
        private readonly BackupService _backupService;
        private readonly GuardService _guardService;

        private int _overallScore;
        private readonly List<BrowserViewModel> _browserViewModels = new List<BrowserViewModel>();
        /// <summary>
        /// Holds an entry for every browser from GetAllBrowsers, including uninstalled ones at -1.
        /// Keys are only added in Init, so a type unknown at startup is absent.
        /// </summary>
        private readonly Dictionary<BrowserType, int> _scores = new Dictionary<BrowserType, int>();
        private bool _isDisposed;
        #endregion

        #region Properties

        // has a maximum amount of 40 points to achieve
        public double SettingsScoreRatio { get; } = 40;

        // has a maximum amount of 40 points to achieve
        public double CleaningScoreRatio { get; } = 40;

        // has a maximum amount of 10 points to achieve
        public double BackupScoreRatio { get; } = 10;

        // has a maximum amount of 10 points to achieve
        public double StealthBrowserScoreRatio { get; } = 10;

        #endregion

        #region Constructors

        public ScoreService(IAbLog log, IEventAggregator eventAggregator, IBrowserManagementService browserManagementService, BackupService backupService, GuardService guardService,
            ExtensionGalleryViewModel extensionGalleryViewModel)
        {
            _log = log;
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
            _browserManagementService = browserManagementService;
            _backupService = backupService;
            _guardService = guardService;
            _extensionGalleryViewModel = extensionGalleryViewModel;

            // Init fills the scores without publishing ScoreUpdatedEvent.
            Init();
        }
        #endregion

        #region Event handlers
        public void Handle(RefreshExtensionStatusEvent message)
        {
            // A null type recalculates every browser and the overall score.
            UpdateScore(null);
        }

        public void Handle(RecommendationChangedEvent message)
        {
            UpdateScore(null);
        }

        public void Handle(SettingCountChangedEvent message)
        {
            UpdateScore(message.BrowserType);
        }

        public void Handle(CleaningCountChangedEvent message)
        {
            UpdateScore(message.BrowserType);
        }

        public void Handle(CleaningValueChangedEvent message)
        {
            UpdateScore(message.BrowserType);
        }

        public void Handle(BackupChangedEvent message)
        {
            // Each listed browser is updated separately, so one ScoreUpdatedEvent and one
            // background reminder task run per type.
            foreach (BrowserType browserType in message.BrowserTypes)
            {
                UpdateScore(browserType);
            }
        }

        public void Handle(IsInstalledChangedEvent message)
        {
            UpdateScore(message.BrowserType);
        }
        #endregion

        #region Public methods
        public int GetScoreForBrowserType(BrowserType? browserType)
        {
            if (browserType.HasValue)
            {
                // Throws KeyNotFoundException for a type that had no entry at startup; null
                // returns the overall score instead.
                return _scores[browserType.Value];
            }

            return _overallScore;
        }

        public double CalculateBackupScore(List<BrowserViewModel> bvms)
        {
            // backups are not possible in Co-Brand version
            if (!App.IsCobi && !OptimizationHelper.HasCurrentBackup(_backupService, bvms))
            {
                return 0;
            }

            return BackupScoreRatio;
        }

        public double CalculateStealthBrowserScore(List<BrowserViewModel> bvms)
        {
            // StealthBrowser is disabled in Co-Brand version
            if (!App.IsCobi && !OptimizationHelper.IsExtensionActive(_extensionGalleryViewModel, ExtensionType.StealthFox, bvms))
            {
                return 0;
            }

            return StealthBrowserScoreRatio;
        }

        public double CalculateCleaningScore(List<BrowserViewModel> bvms)
        {
            double cleaningScore = 0;

            CountHelper.CalculateCleaningCounts(bvms.ToList(), out int maximumCleaningCount, out int minimumCleaningCount,
                out int initialCleaningCount);

            // Avoids dividing by zero. For example, an initial count of 6 and a maximum of 8 gives
            // 6 / 8 * 40 = 30, and a maximum of 0 leaves 0.
            if (maximumCleaningCount > 0)
            {
                cleaningScore = (double)initialCleaningCount / maximumCleaningCount * CleaningScoreRatio;
            }

            return cleaningScore;
        }

        public double CalculateSettingsScore(List<BrowserViewModel> bvms)
        {
            double settingsScore = 0;

            CountHelper.CalculateSettingCounts(bvms.ToList(), out int maximumSettingCount, out int minimumSettingCount,
                out int initialSettingCount);

            if (maximumSettingCount > 0)
            {
                // Same ratio as cleaning: an initial count of 3 and a maximum of 12 gives 3 / 12 *
                // 40 = 10.
                settingsScore = (double)initialSettingCount / maximumSettingCount * SettingsScoreRatio;
            }

            return settingsScore;
        }
        #endregion

        #region Private methods
        private void Init()
        {
            _browserViewModels.AddRange(_browserManagementService.GetAllBrowsers());

            foreach (BrowserViewModel browserViewModel in _browserViewModels)
            {
                // Add throws ArgumentException if GetAllBrowsers returns two view models with the
                // same BrowserType.
                _scores.Add(browserViewModel.BrowserType, CalculateScore(browserViewModel));
            }

            BrowserType? defaultBrowserTypeBeforeUpdate = _browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser)?.BrowserType;

            // Covers all browsers, so low scores already present at startup get reminder dates and
            // may trigger a reminder.
            UpdateReminderNotificationDates(null, defaultBrowserTypeBeforeUpdate);

            // The overall score is computed last, over installed browsers only.
            _overallScore = CalculateScore(null);
        }

        private void UpdateScore(BrowserType? browserType)
        {
            BrowserType? defaultBrowserTypeBeforeUpdate = _browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser)?.BrowserType;

            if (!browserType.HasValue)
            {
                foreach (BrowserViewModel bvm in _browserViewModels)
                {
                    _scores[bvm.BrowserType] = CalculateScore(bvm);
                }

                UpdateReminderNotificationDates(null, defaultBrowserTypeBeforeUpdate);

                _overallScore = CalculateScore(null);
                _eventAggregator.PublishOnUIThread(new ScoreUpdatedEvent());
            }
            else
            {
                // A type that is not in the list leaves all scores unchanged and publishes
                // nothing.
                BrowserViewModel relevantBrowserViewModel = _browserViewModels.FirstOrDefault(x => x.BrowserType == browserType.Value);
                if (relevantBrowserViewModel != null)
                {
                    _scores[relevantBrowserViewModel.BrowserType] = CalculateScore(relevantBrowserViewModel);

                    // Only this browser's reminder date is revisited; the others keep theirs.
                    UpdateReminderNotificationDates(browserType.Value, defaultBrowserTypeBeforeUpdate);

                    _overallScore = CalculateScore(null);
                    _eventAggregator.PublishOnUIThread(new ScoreUpdatedEvent());
                }
            }
        }

        private int CalculateScore(BrowserViewModel browserViewModel)
        {
            // Uninstalled browsers get -1, which keeps them out of the 0 to 69 reminder range. A
            // null argument means the overall score.
            if (browserViewModel != null && !browserViewModel.IsInstalled)
            {
                return -1;
            }

            List<BrowserViewModel> bvms = browserViewModel != null ? new List<BrowserViewModel> { browserViewModel } : _browserViewModels.Where(x => x.IsInstalled).ToList();

            double settingsScore = CalculateSettingsScore(bvms);

            double cleaningScore = CalculateCleaningScore(bvms);

            double stealthBrowserScore = CalculateStealthBrowserScore(bvms);

            double backupScore = CalculateBackupScore(bvms);

            // The cast truncates: 29.5 + 30 + 10 + 0 = 69.5 becomes 69, which is below the
            // reminder threshold.
            return (int)(settingsScore + cleaningScore + stealthBrowserScore + backupScore);
        }

        private void UpdateReminderNotificationDates(BrowserType? browserType, BrowserType? defaultBrowserType)
        {
            // The task is not awaited. The caller returns before the dates are written and the
            // settings saved, and the task reads _scores from a thread-pool thread.
            Task.Run(() =>
            {
                bool showNotification = false;

                if (!browserType.HasValue)
                {
                    foreach (KeyValuePair<BrowserType, int> keyValuePair in _scores)
                    {
                        if (UpdateBrowserTypeReminderDate(keyValuePair.Key, keyValuePair.Value))
                        {
                            showNotification = true;
                        }
                    }
                }
                else
                {
                    // Callers pass only types found in _browserViewModels, and each of those has
                    // an entry in _scores.
                    showNotification = UpdateBrowserTypeReminderDate(browserType.Value, _scores[browserType.Value]);
                }

                // Settings are saved even when no date changed.
                App.Settings.Save();

                if (showNotification)
                {
                    // Called only when a new date was added; GuardService decides which reminders
                    // are actually due.
                    _guardService.ShowNotificationIfRequired();
                }
            });
        }

        private bool UpdateBrowserTypeReminderDate(BrowserType browserType, int value)
        {
            if (value > -1 && value < _scoreThreshold)
            {
                // if it was currently added, do not override it
                if (!App.Settings.ScoreReminderDates.ContainsKey(browserType))
                {
                    // Returns true only on the first drop below the threshold, so a browser that
                    // is already low does not trigger a new reminder on each recalculation.
                    App.Settings.ScoreReminderDates.Add(browserType, DateTime.Now);

                    return true;
                }
            }
            else
            {
                // Remove on a missing key does nothing, so recovered or uninstalled browsers
                // simply clear any date they had.
                App.Settings.ScoreReminderDates.Remove(browserType);
            }

            return false;
        }
        #endregion

        #region Cleanup
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the unsubscribe happens at most once.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Unsubscribing stops further events from recalculating scores after disposal.
                _eventAggregator.Unsubscribe(this);
            }

            _isDisposed = true;
        }
        #endregion
    }
}
